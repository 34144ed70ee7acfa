/*
 * Numeric codes the device stores in its parameters, one enum per parameter. Each member's number
 * is the raw device value, so these numbers must not be renumbered.
 */
namespace VelraLix.Model
{
    /// <summary>
    /// Messwerttyp eines EnOcean-Geräts, je ein Halbbyte in Parameter 995.
    /// </summary>
    public enum EnOceanDeviceType_e
    {
        /// <summary>
        /// UNKNOWN0 and UNKNOWN6 bracket the named types 1 to 5. A nibble can hold up to 15, and
        /// casting 7 or more gives an unnamed enum value.
        /// </summary>
        ENOCEAN_DEVICE_UNKNOWN0 = 0,
        ENOCEAN_DEVICE_TASTER = 1,
        ENOCEAN_DEVICE_TEMPERATUR = 2,
        ENOCEAN_DEVICE_RF = 3,
        ENOCEAN_DEVICE_CO2 = 4,
        ENOCEAN_DEVICE_VOC = 5,
        ENOCEAN_DEVICE_UNKNOWN6 = 6
    }

    /// <summary>
    /// Anlernzustand in Parameter 981.
    /// </summary>
    public enum EnOceanLearnState_e : byte
    {
        /// <summary>
        /// The enum is backed by byte, so each state converts directly to a byte.
        /// </summary>
        e_EOL_STATE_OFF = 0,
        e_EOL_STATE_ON = 1,
        e_EOL_STATE_RECEIVED_DATA = 2,
        e_EOL_STATE_SAVE_DATA = 3,
        e_EOL_STATE_ERROR = 4,
        e_EOL_STATE_ERROR_NOT_SUPPORTED = 5,
        e_EOL_STATE_ERROR_ALREADY_EXISTS = 6,
        e_EOL_STATE_ERROR_LIST_FULL = 7
    }

    /// <summary>
    /// Raumbenennung eines Sensors in Parameter 255.
    /// </summary>
    public enum SensorBenennung_e
    {
        /// <summary>
        /// Numbering starts at zero, so SENSOR_1 is device value 0 and ZONE2 is 11.
        /// </summary>
        SENSOR_1 = 0,
        SENSOR_2 = 1,
        SENSOR_3 = 2,
        SENSOR_4 = 3,
        SENSOR_BAD = 4,
        SENSOR_WC = 5,
        SENSOR_KINDERZIMMER = 6,
        SENSOR_KUECHE = 7,
        SENSOR_SCHLAFZIMMER = 8,
        SENSOR_WOHNZIMMER = 9,
        SENSOR_ZONE1 = 10,
        SENSOR_ZONE2 = 11
    }

    /// <summary>
    /// Sensortyp in Parameter 251.
    /// </summary>
    public enum SensorTyp_e
    {
        SENSOR_TYP_CO2 = 0,
        SENSOR_TYP_RF = 1,
        SENSOR_TYP_VOC = 2,
        SENSOR_TYP_DIGITAL = 3
    }

    /// <summary>
    /// The enum has a single member, Auswahl, which is 0.
    /// </summary>
    public enum InbetriebnahmeViewState
    {
        InbetriebnahmeViewState_Auswahl = 0
    }
}
