/*
 * A parameter that adds only an icon path to ParameterBase.
 */
using HERMES.Interface;
using VelraLix.Generic;
using System;

namespace VelraLix.Model
{
    [Serializable]
    public class ParameterHomeRightGroup : ParameterBase
    {
        public string IconPath { get; set; }
    }
}
