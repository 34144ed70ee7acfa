/*
 * A parameter with an icon path whose IsVisible is always true and ignores assignments.
 */
using HERMES.Interface;
using System;
using VelraLix.Generic;

namespace VelraLix.Model
{

    [Serializable]
    public class ParameterHomeLeftGroup : ParameterBase
    {
        public bool IsVisible { get { return true; } set { } }
        public string IconPath { get; set; }
    }

}
