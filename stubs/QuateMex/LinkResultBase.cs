// Stands in for the QuateMex SDK core: the result base classes (a result code, success when the code is 0, and the result that caused it).
using System;

namespace QuateMex
{
    public abstract class LinkResultBase
    {
        protected LinkResultBase(LinkResultBase cause)
        {
            Cause = cause;
        }

        protected LinkResultBase Cause { get; private set; }

        public abstract bool IsSuccess { get; }

        public virtual string Detail
        {
            get { return Cause != null ? Cause.Detail : null; }
        }
    }

    public abstract class LinkResultBase<TCode> : LinkResultBase where TCode : struct
    {
        protected LinkResultBase(TCode code, LinkResultBase cause) : base(cause)
        {
            Code = code;
        }

        public TCode Code { get; private set; }

        // どのコードの列挙も 0 が成功
        public override bool IsSuccess
        {
            get { return Convert.ToInt64(Code) == 0; }
        }

        public override string ToString()
        {
            var text = "[" + GetType().Name + " " + Code;
            if (Cause != null)
            {
                text += " cause: " + Cause;
            }
            else if (Detail != null)
            {
                text += " " + Detail;
            }
            return text + "]";
        }
    }
}
