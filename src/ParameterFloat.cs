/*
 * Holds a numeric parameter whose text is formatted with Format and edited through InputValue. WPF
 * validation checks InputValue through IDataErrorInfo, and a valid entry is written straight into
 * RawValue and enables the OK button.
 */
using System;
using System.Linq;
using HERMES.Interface;
using VelraLix.Generic;

using System.Windows;

namespace VelraLix.Model
{
    [Serializable]
    public class ParameterFloat : EditableParameterBase, System.ComponentModel.IDataErrorInfo
    {
        /// <summary>
        /// Reading the value also refreshes InputValue, and when the element is disabled both
        /// become empty. An unparsable RawValue is treated as 0.
        /// </summary>
        public override string Value
        {
            get
            {
                if (isElementEnabledStyle == false)
                {
                    InputValue = "";
                    return "";
                }

                float rawVal = 0;

                float.TryParse(RawValue, out rawVal);

                // Format must be non-null. For example, RawValue "21.5" with Format "{0:0.0} °C"
                // sets InputValue to "21.5" and returns "21.5 °C"; without "{0:0.0}" in Format,
                // InputValue is rounded to a whole number.
                if (Format.Contains("{0:0.0}"))
                {
                    InputValue = String.Format("{0:0.0}", rawVal);
                }
                else
                {
                    InputValue = String.Format("{0:0}", rawVal);
                }
                return String.Format(this.Format, rawVal);
            }

        }

        public String InputValue { get; set; }

        #region IDataErrorInfo Member Felder
        string System.ComponentModel.IDataErrorInfo.this[string propertyName]
        {
            get
            {
                // Only InputValue is validated; every other property reports no error.
                if (propertyName == "InputValue")
                {
                    float testValue = 0;
                    if (!float.TryParse(InputValue, out testValue))
                    {
                        IsOkButtonEnabled = false;
                        return "Es wurde eine ungültige Zahl eingegeben";
                    }

                    // Bounds are inclusive: with MinValue 5 and MaxValue 30, "5" and "30" pass,
                    // while "4" fails.
                    if (testValue < MinValue)
                    {
                        IsOkButtonEnabled = false;
                        return "Minimum von " + String.Format(Format, MinValue) + " unterschritten";
                    }

                    if (testValue > MaxValue)
                    {
                        IsOkButtonEnabled = false ;
                        return "Maximum von " +  String.Format(Format, MaxValue) + " überschritten";
                    }
                    // Validation itself commits the value, converted back to text with the current
                    // culture.
                    RawValue = testValue.ToString();
                    IsOkButtonEnabled = true;
                }
                return null;
                
            }
        }

        private Boolean _isOkButtonEnabled = true;
        public bool IsOkButtonEnabled
        {
            get
            {
                return _isOkButtonEnabled;
            }
            set
            {
                if (_isOkButtonEnabled != value)
                {
                    _isOkButtonEnabled = value;
                    OnPropertyChanged("IsOkButtonEnabled");
                }  
            }
        }


        public string Format { get; set; }

        /// <summary>
        /// Answers only "IsLocalOkButtonVisible", returning the OK-button state; any other name
        /// gives null.
        /// </summary>
        public override object GetProperty(string Property)
        {
            if (Property == "IsLocalOkButtonVisible")
            {
                return _isOkButtonEnabled;
            }
            return null;
        }

        string System.ComponentModel.IDataErrorInfo.Error
        {
            get { return null; }
        }
        #endregion
    }
}
