/*
 * Wraps a delegate so handlers can run before and after each call, and lets the first argument be
 * fixed to get a wrapper with one fewer parameter. Call raises BeforeCall with the arguments,
 * invokes the wrapped delegate, then raises AfterCall with the same arguments and, for the method
 * forms, the result. Bind stores the argument in a MethodBinder or ActionBinder whose Call becomes
 * the delegate of a new wrapper. Because the binder points at this wrapper's Call, this wrapper's
 * hooks still fire, nested inside the new wrapper's own hooks.
 */
using Galvezo.Utility;
using System;

namespace Galvezo.PubSub.Hook
{
    /// <summary>
    /// Holds a delegate and its first argument; Call supplies the rest and returns the delegate's
    /// result. The argument is captured when the binder is built, so for a reference type later
    /// changes to that object are seen, but reassigning the caller's variable is not.
    /// </summary>
    class MethodBinder<T1, TResult>
    {
        T1 t1;
        Method<T1, TResult> method;

        public MethodBinder(Method<T1, TResult> method, T1 t1)
        {
            this.method = method;
            this.t1 = t1;
        }
        
        public TResult Call()
        {
            return method(t1);
        }
    }
    /// <summary>
    /// Fixes the first of two arguments, so Call(t2) returns method(t1, t2); the wider binders
    /// below follow the same pattern with more open parameters.
    /// </summary>
    class MethodBinder<T1, T2, TResult>
    {
        T1 t1;
        Method<T1, T2, TResult> method;

        public MethodBinder(Method<T1, T2, TResult> method, T1 t1)
        {
            this.method = method;
            this.t1 = t1;
        }

        public TResult Call(T2 t2)
        {
            return method(t1, t2);
        }
    }
    class MethodBinder<T1, T2, T3, TResult>
    {
        T1 t1;
        Method<T1, T2, T3, TResult> method;

        public MethodBinder(Method<T1, T2, T3, TResult> method, T1 t1)
        {
            this.method = method;
            this.t1 = t1;
        }

        public TResult Call(T2 t2, T3 t3)
        {
            return method(t1, t2, t3);
        }
    }
    class MethodBinder<T1, T2, T3, T4, TResult>
    {
        T1 t1;
        Method<T1, T2, T3, T4, TResult> method;

        public MethodBinder(Method<T1, T2, T3, T4, TResult> method, T1 t1)
        {
            this.method = method;
            this.t1 = t1;
        }

        public TResult Call(T2 t2, T3 t3, T4 t4)
        {
            return method(t1, t2, t3, t4);
        }
    }
    class MethodBinder<T1, T2, T3, T4, T5, TResult>
    {
        T1 t1;
        Method<T1, T2, T3, T4, T5, TResult> method;

        public MethodBinder(Method<T1, T2, T3, T4, T5, TResult> method, T1 t1)
        {
            this.method = method;
            this.t1 = t1;
        }

        public TResult Call(T2 t2, T3 t3, T4 t4, T5 t5)
        {
            return method(t1, t2, t3, t4, t5);
        }
    }
    /// <summary>
    /// Largest binder: one stored argument plus five passed to Call.
    /// </summary>
    class MethodBinder<T1, T2, T3, T4, T5, T6, TResult>
    {
        T1 t1;
        Method<T1, T2, T3, T4, T5, T6, TResult> method;

        public MethodBinder(Method<T1, T2, T3, T4, T5, T6, TResult> method, T1 t1)
        {
            this.method = method;
            this.t1 = t1;
        }

        public TResult Call(T2 t2, T3 t3, T4 t4, T5 t5, T6 t6)
        {
            return method(t1, t2, t3, t4, t5, t6);
        }
    }
    /// <summary>
    /// Void counterpart of the MethodBinder classes: stores the action and its first argument, and
    /// Call invokes the action with the stored argument followed by any passed ones.
    /// </summary>
    class ActionBinder<T1>
    {
        T1 t1;
        Action<T1> action;

        public ActionBinder(Action<T1> action, T1 t1)
        {
            this.action = action;
            this.t1 = t1;
        }

        public void Call()
        {
            action(t1);
        }
    }
    /// <summary>
    /// Call(t2) invokes action(t1, t2); the wider ActionBinder classes below extend this to more
    /// open parameters.
    /// </summary>
    class ActionBinder<T1,T2>
    {
        T1 t1;
        Action<T1, T2> action;

        public ActionBinder(Action<T1, T2> action, T1 t1)
        {
            this.action = action;
            this.t1 = t1;
        }

        public void Call(T2 t2)
        {
            action(t1, t2);
        }
    }
    class ActionBinder<T1, T2, T3>
    {
        T1 t1;
        Action<T1, T2, T3> action;

        public ActionBinder(Action<T1, T2, T3> action, T1 t1)
        {
            this.action = action;
            this.t1 = t1;
        }

        public void Call(T2 t2, T3 t3)
        {
            action(t1, t2, t3);
        }
    }
    class ActionBinder<T1, T2, T3, T4>
    {
        T1 t1;
        Action<T1, T2, T3, T4> action;

        public ActionBinder(Action<T1, T2, T3, T4> action, T1 t1)
        {
            this.action = action;
            this.t1 = t1;
        }

        public void Call(T2 t2, T3 t3, T4 t4)
        {
            action(t1, t2, t3, t4);
        }
    }
    class ActionBinder<T1, T2, T3, T4, T5>
    {
        T1 t1;
        Action<T1, T2, T3, T4, T5> action;

        public ActionBinder(Action<T1, T2, T3, T4, T5> action, T1 t1)
        {
            this.action = action;
            this.t1 = t1;
        }

        public void Call(T2 t2, T3 t3, T4 t4, T5 t5)
        {
            action(t1, t2, t3, t4, t5);
        }
    }
    /// <summary>
    /// Six-parameter form: t1 is stored and the other five come from Call.
    /// </summary>
    class ActionBinder<T1, T2, T3, T4, T5, T6>
    {
        T1 t1;
        Action<T1, T2, T3, T4, T5, T6> action;

        public ActionBinder(Action<T1, T2, T3, T4, T5, T6> action, T1 t1)
        {
            this.action = action;
            this.t1 = t1;
        }

        public void Call(T2 t2, T3 t3, T4 t4, T5 t5, T6 t6)
        {
            action(t1, t2, t3, t4, t5, t6);
        }
    }

    /// <summary>
    /// 戻り値を含んだ関数をフックして。呼び出し前後のイベントを各イベントに行う処理をクラスです。
    /// </summary>
    class HookableMethod<TResult>
    {
        /// <summary>
        /// The wrapped delegate; it is invoked exactly once per Call, between the two events.
        /// </summary>
        Method<TResult> Method;

        public HookableMethod(Method<TResult> method)
        {
            this.Method = method;
        }

        /// <summary>
        /// 当該メソッドの呼び出し前に何か行いたい場合はこれをハンドルしてください
        /// </summary>
        public event Action BeforeCall;

        /// <summary>
        /// 当該メソッドの呼び出し後に何か行いたい場合はこれをハンドルしてください
        /// </summary>
        public event Action<TResult> AfterCall;


        /// <summary>
        /// Order is BeforeCall, then the method, then AfterCall; a null event means no handlers are
        /// attached. If a BeforeCall handler or the method throws, the later steps are skipped and
        /// AfterCall does not run.
        /// </summary>
        public TResult Call()
        {
            if (BeforeCall != null)
            {
                BeforeCall();
            }

            TResult result = Method();

            if (AfterCall != null)
            {
                AfterCall(result);
            }

            return result;
        }        
    }

    class HookableMethod<T1, TResult>
    {
        Method<T1, TResult> Method;

        public HookableMethod(Method<T1, TResult> method)
        {
            this.Method = method;
        }

        /// <summary>
        /// Raised with the argument before the wrapped method runs; handlers cannot replace the
        /// argument that is passed on to the method.
        /// </summary>
        public event Action<T1> BeforeCall;

        /// <summary>
        /// Raised with the argument and the method's result; Call returns the result computed
        /// before this event, so handlers cannot replace it.
        /// </summary>
        public event Action<T1, TResult> AfterCall;


        /// <summary>
        /// For a method that doubles its input, Call(3) raises BeforeCall(3), gets 6, raises
        /// AfterCall(3, 6) and returns 6.
        /// </summary>
        public TResult Call(T1 t1)
        {
            if (BeforeCall != null)
            {
                BeforeCall(t1);
            }

            TResult result = Method(t1);

            if (AfterCall != null)
            {
                AfterCall(t1, result);
            }

            return result;
        }

        /// <summary>
        /// Trace for b = h.Bind(5) and then b.Call(): b's BeforeCall, then h's BeforeCall(5), the
        /// method on 5, h's AfterCall(5, r), then b's AfterCall(r), returning r. Handlers added to
        /// h after binding still fire, because the binder calls h.Call and events are read at call
        /// time.
        /// </summary>
        public HookableMethod<TResult> Bind(T1 t1)
        {
            return new HookableMethod<TResult>(new MethodBinder<T1, TResult>(Call, t1).Call);
        }
    }

    class HookableMethod<T1, T2, TResult>
    {
        Method<T1, T2, TResult> Method;

        public HookableMethod(Method<T1, T2, TResult> method)
        {
            this.Method = method;
        }

        public event Action<T1, T2> BeforeCall;

        public event Action<T1, T2, TResult> AfterCall;



        public TResult Call(T1 t1, T2 t2)
        {
            if (BeforeCall != null)
            {
                BeforeCall(t1, t2);
            }

            TResult result = Method(t1, t2);

            if (AfterCall != null)
            {
                AfterCall(t1, t2, result);
            }

            return result;
        }

        /// <summary>
        /// Fixes t1 and leaves t2 open; h.Bind(a).Call(b) runs h.Call(a, b) inside the new
        /// wrapper's own events, which see only b.
        /// </summary>
        public HookableMethod<T2, TResult> Bind(T1 t1)
        {
            return new HookableMethod<T2, TResult>(new MethodBinder<T1, T2, TResult>(Call, t1).Call);
        }
    }

    class HookableMethod<T1, T2, T3, TResult>
    {
        Method<T1, T2, T3, TResult> Method;

        public HookableMethod(Method<T1, T2, T3, TResult> method)
        {
            this.Method = method;
        }

        public event Action<T1, T2, T3> BeforeCall;

        public event Action<T1, T2, T3, TResult> AfterCall;

        public TResult Call(T1 t1, T2 t2, T3 t3)
        {
            if (BeforeCall != null)
            {
                BeforeCall(t1, t2, t3);
            }

            TResult result = Method(t1, t2, t3);

            if (AfterCall != null)
            {
                AfterCall(t1, t2, t3, result);
            }

            return result;
        }

        /// <summary>
        /// Fixes the first of three arguments; binding again on the result fixes the next, e.g.
        /// h.Bind(a).Bind(b).Call(c) ends in h.Call(a, b, c), wrapped in the events of both new
        /// wrappers.
        /// </summary>
        public HookableMethod<T2,T3, TResult> Bind(T1 t1)
        {
            return new HookableMethod<T2,T3, TResult>(new MethodBinder<T1, T2,T3, TResult>(Call, t1).Call);
        }
    }

    class HookableMethod<T1, T2, T3, T4, TResult>
    {
        Method<T1, T2, T3, T4, TResult> Method;

        public HookableMethod(Method<T1, T2, T3, T4, TResult> method)
        {
            this.Method = method;
        }

        public event Action<T1, T2, T3, T4> BeforeCall;

        public event Action<T1, T2, T3, T4, TResult> AfterCall;


        public TResult Call(T1 t1, T2 t2, T3 t3, T4 t4)
        {
            if (BeforeCall != null)
            {
                BeforeCall(t1, t2, t3, t4);
            }

            TResult result = Method(t1, t2, t3, t4);

            if (AfterCall != null)
            {
                AfterCall(t1, t2, t3, t4, result);
            }

            return result;
        }

        /// <summary>
        /// Fixes the first of four arguments; the result takes the remaining three, and its own
        /// events see only those.
        /// </summary>
        public HookableMethod<T2,T3,T4,TResult> Bind(T1 t1)
        {
            return new HookableMethod<T2,T3,T4,TResult>(new MethodBinder<T1, T2,T3,T4, TResult>(Call, t1).Call);
        }
    }

    class HookableMethod<T1, T2, T3, T4, T5, TResult>
    {
        Method<T1, T2, T3, T4, T5, TResult> Method;

        public HookableMethod(Method<T1, T2, T3, T4, T5, TResult> method)
        {
            this.Method = method;
        }

        public event Action<T1, T2, T3, T4, T5> BeforeCall;

        public event Action<T1, T2, T3, T4, T5, TResult> AfterCall;



        public TResult Call(T1 t1, T2 t2, T3 t3, T4 t4, T5 t5)
        {
            if (BeforeCall != null)
            {
                BeforeCall(t1, t2, t3, t4, t5);
            }

            TResult result = Method(t1, t2, t3, t4, t5);

            if (AfterCall != null)
            {
                AfterCall(t1, t2, t3, t4, t5, result);
            }

            return result;
        }

        /// <summary>
        /// Fixes the first of five arguments, leaving a four-argument wrapper whose Call ends in
        /// this wrapper's Call.
        /// </summary>
        public HookableMethod<T2,T3,T4,T5,TResult> Bind(T1 t1)
        {
            return new HookableMethod<T2,T3,T4,T5,TResult>(new MethodBinder<T1, T2,T3,T4,T5,TResult>(Call, t1).Call);
        }
    }


    class HookableAction
    {
        /// <summary>
        /// The wrapped action, called once per Call between BeforeCall and AfterCall.
        /// </summary>
        Action Action;

        public HookableAction(Action action)
        {
            this.Action = action;
        }

        /// <summary>
        /// 当該メソッドの呼び出し前に何か行いたい場合はこれをハンドルしてください
        /// </summary>
        public event Action BeforeCall;

        /// <summary>
        /// 当該メソッドの呼び出し後に何か行いたい場合はこれをハンドルしてください
        /// </summary>
        public event Action AfterCall;

        /// <summary>
        /// Same before-and-after order as the method wrappers, but with no result; AfterCall runs
        /// only if the action returns normally.
        /// </summary>
        public void Call()
        {
            if (BeforeCall != null)
            {
                BeforeCall();
            }

            Action();

            if (AfterCall != null)
            {
                AfterCall();
            }

        }        

    }

    class HookableAction<T1>
    {
        Action<T1> Action;

        public HookableAction(Action<T1> action)
        {
            this.Action = action;
        }

        /// <summary>
        /// Handlers receive the argument before the action does; a handler that throws stops the
        /// action from running.
        /// </summary>
        public event Action<T1> BeforeCall;

        public event Action<T1> AfterCall;

        public void Call(T1 t1)
        {
            if (BeforeCall != null)
            {
                BeforeCall(t1);
            }

            Action(t1);

            if (AfterCall != null)
            {
                AfterCall(t1);
            }
        }

        /// <summary>
        /// Produces a parameterless HookableAction whose Call runs this wrapper's Call with the
        /// stored t1, so both sets of events fire.
        /// </summary>
        public HookableAction Bind(T1 t1)
        {
            return new HookableAction(new ActionBinder<T1>(Call, t1).Call);
        }
    }


    class HookableAction<T1,T2>
    {
        Action<T1, T2> Action;

        public HookableAction(Action<T1,T2> action)
        {
            this.Action = action;
        }

        public event Action<T1, T2> BeforeCall;

        public event Action<T1, T2> AfterCall;



        public void Call(T1 t1, T2 t2)
        {
            if (BeforeCall != null)
            {
                BeforeCall(t1, t2);
            }

            Action(t1, t2);

            if (AfterCall != null)
            {
                AfterCall(t1, t2);
            }
        }

        /// <summary>
        /// h.Bind(a).Call(b) fires the new wrapper's BeforeCall(b), then h's BeforeCall(a, b), the
        /// action, h's AfterCall(a, b), and finally the new wrapper's AfterCall(b).
        /// </summary>
        public HookableAction<T2> Bind(T1 t1)
        {
            return new HookableAction<T2>(new ActionBinder<T1, T2>(Call, t1).Call);
        }        
    }

    class HookableAction<T1, T2, T3>
    {
        Action<T1, T2, T3> Action;

        public HookableAction(Action<T1, T2, T3> action)
        {
            this.Action = action;
        }

        public event Action<T1, T2, T3> BeforeCall;

        public event Action<T1, T2, T3> AfterCall;

        public void Call(T1 t1, T2 t2, T3 t3)
        {
            if (BeforeCall != null)
            {
                BeforeCall(t1, t2, t3);
            }

            Action(t1, t2, t3);

            if (AfterCall != null)
            {
                AfterCall(t1, t2, t3);
            }
        }

        /// <summary>
        /// Leaves two open parameters; calling Bind again on the result fixes the second as well.
        /// </summary>
        public HookableAction<T2,T3> Bind(T1 t1)
        {
            return new HookableAction<T2,T3>(new ActionBinder<T1, T2,T3>(Call, t1).Call);
        }
    }

    class HookableAction<T1, T2, T3, T4>
    {
        Action<T1, T2, T3, T4> Action;

        public HookableAction(Action<T1, T2, T3, T4> action)
        {
            this.Action = action;
        }

        public event Action<T1, T2, T3, T4> BeforeCall;

        public event Action<T1, T2, T3, T4> AfterCall;



        public void Call(T1 t1, T2 t2, T3 t3, T4 t4)
        {
            if (BeforeCall != null)
            {
                BeforeCall(t1, t2, t3, t4);
            }

            Action(t1, t2, t3, t4);

            if (AfterCall != null)
            {
                AfterCall(t1, t2, t3, t4);
            }
        }

        /// <summary>
        /// Same as the other Bind methods: t1 is stored in an ActionBinder, and the result's Call
        /// runs this wrapper's Call.
        /// </summary>
        public HookableAction<T2,T3,T4> Bind(T1 t1)
        {
            return new HookableAction<T2,T3,T4>(new ActionBinder<T1, T2,T3,T4>(Call, t1).Call);
        }
    }

    class HookableAction<T1, T2, T3, T4, T5>
    {
        Action<T1, T2, T3, T4, T5> Action;

        public HookableAction(Action<T1, T2, T3, T4, T5> action)
        {
            this.Action = action;
        }

        public event Action<T1, T2, T3, T4, T5> BeforeCall;

        public event Action<T1, T2, T3, T4, T5> AfterCall;



        public void Call(T1 t1, T2 t2, T3 t3, T4 t4, T5 t5)
        {
            if (BeforeCall != null)
            {
                BeforeCall(t1, t2, t3, t4, t5);
            }

            Action(t1, t2, t3, t4, t5);

            if (AfterCall != null)
            {
                AfterCall(t1, t2, t3, t4, t5);
            }
        }

        /// <summary>
        /// Fixes t1 of five; the returned four-parameter wrapper keeps these events in the call
        /// chain.
        /// </summary>
        public HookableAction<T2,T3,T4,T5> Bind(T1 t1)
        {
            return new HookableAction<T2,T3,T4,T5>(new ActionBinder<T1, T2,T3,T4,T5>(Call, t1).Call);
        }
    }
}
