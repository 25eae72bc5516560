/*
 * Attribute that attaches a display label string to a field. It can target fields only.
 */
using System;

namespace Galvezo
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SettingFieldLabelAttribute : Attribute
    {
        public string label;

        public SettingFieldLabelAttribute(string label)
        {
            this.label = label;
        }
    }
}
