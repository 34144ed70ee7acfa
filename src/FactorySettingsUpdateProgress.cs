/*
 * Reports a factory settings upload through four successive states, each with a counter of done
 * work against a maximum.
 */
namespace VelraLix.Model
{
    /// <summary>
    /// With no explicit values, the members number 0 to 3 in the order listed.
    /// </summary>
    public enum FactorySettingsUpdateState
    {
        UPLOADING_DATA,
        SAVING_SETTINGS,
        RESTORING_DEFAULT,
        RESTARTING_DEVICE
    }

    /// <summary>
    /// Fortschritt von Model.UploadFactorySettings; Absender jeder Fortschrittsmeldung.
    /// </summary>
    public class FactorySettingsUpdateProgress
    {
        public class ProgressValue
        {
            public int Maximum { get; set; }
            public int Value { get; set; }
        }

        public ProgressValue Progress { get; set; }
        public FactorySettingsUpdateState State { get; set; }

        public FactorySettingsUpdateProgress()
        {
            // Progress is created here, so a progress report never carries a null Progress;
            // Maximum and Value start at 0.
            Progress = new ProgressValue();
        }
    }
}
