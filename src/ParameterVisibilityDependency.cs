using System;
using HERMES.Interface;
using VelraLix.Generic;

namespace VelraLix.Model
{
    /// <summary>
    /// Abhängigkeit für Sichtbarkeit und Bedienbarkeit eines Eintrags. Identifier "TestTrue" ist
    /// immer erfüllt, "ServiceMode" im Servicemodus, "OemMode" im OEM-Modus; bei jedem anderen
    /// Identifier muss der Gerätewert an ParaId, SubId gleich Value sein.
    /// </summary>
    [Serializable]
    public class ParameterVisibilityDependency
    {
        public string Identifier { get; set; }
        public UInt16 ParaId { get; set; }
        public UInt16 SubId { get; set; }
        public string Value { get; set; }

        private bool dependencyInfo = true;

        public void CheckDependency(ParameterCrawler crawler, Device dev, bool isService, bool isOem)
        {
            switch (Identifier)
            {
                case "TestTrue":
                    dependencyInfo = true;
                    break;
                case "ServiceMode":
                    dependencyInfo = isService;
                    break;
                case "OemMode":
                    dependencyInfo = isOem;
                    break;
                default:
                    crawler.ReadFromDevice(ParaId);
                    dependencyInfo = crawler.RawValue(ParaId, SubId) == Value;
                    break;
            }
        }

        public bool GetDependencyInfo()
        {
            return dependencyInfo;
        }
    }
}
