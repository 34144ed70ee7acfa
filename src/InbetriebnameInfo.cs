/*
 * Serializable data for the commissioning protocol: the project, and three contact roles that
 * share one set of fields. ProtocollGenerator prints each contact as a single line.
 */
using System;

namespace VelraLix.Model
{
    /// <summary>
    /// Projekt des Inbetriebnahmeprotokolls.
    /// </summary>
    [Serializable]
    public class InbetriebnameProjekt
    {
        public string Name { get; set; }
        public string Nummer { get; set; }
    }

    /// <summary>
    /// Kontaktdaten eines Beteiligten, wie das Protokoll sie druckt.
    /// </summary>
    [Serializable]
    public class InbetriebnameKontakt
    {
        public string Name { get; set; }
        public string Adresse { get; set; }
        public string Telefon { get; set; }
    }

    /// <summary>
    /// The three subclasses add no members; they only tell the roles apart by type.
    /// </summary>
    [Serializable]
    public class InbetriebnamePlanerInfo : InbetriebnameKontakt
    {
    }

    [Serializable]
    public class InbetriebnameInstallateurInfo : InbetriebnameKontakt
    {
    }

    [Serializable]
    public class InbetriebnameKundeInfo : InbetriebnameKontakt
    {
    }
}
