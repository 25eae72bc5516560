/*
 * Declares three field-only UniRx inspector attributes; each can appear once per field, and none
 * is inherited by subclasses. The first passes the field name "value" and true to
 * InspectorDisplayAttribute, and the other two forward their arguments unchanged to the multiline
 * and range attributes.
 */
namespace Galvezo.UniRxExtension
{
    using System;
    using UniRx;

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = false)]
    public class DisableReactivePropertyAttribute : InspectorDisplayAttribute
    {
        public DisableReactivePropertyAttribute() : base("value", true)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = false)]
    public class DisableMultilineReactivePropertyAttribute : MultilineReactivePropertyAttribute
    {
        public DisableMultilineReactivePropertyAttribute() : base()
        {
        }
    }
    
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = false)]
    public class DisableRangeReactivePropertyAttribute : RangeReactivePropertyAttribute
    {
        public DisableRangeReactivePropertyAttribute(float min, float max) : base(min, max)
        {
        }
    }
}
