/*
 * Declares Action delegates for zero to six arguments and Method delegates returning TResult for
 * zero to six arguments. They are distinct types from System.Action and System.Func, so a delegate
 * of one cannot be assigned to the other without wrapping, even when the signatures match. Inside
 * this namespace, unqualified Action resolves to these declarations.
 */
namespace Galvezo.PubSub.Hook
{
    public delegate void Action();
    public delegate void Action<T1>(T1 t1);
    public delegate void Action<T1, T2>(T1 t1, T2 t2);
    public delegate void Action<T1, T2, T3>(T1 t1, T2 t2, T3 t3);
    public delegate void Action<T1, T2, T3, T4>(T1 t1, T2 t2, T3 t3, T4 t4);
    public delegate void Action<T1, T2, T3, T4, T5>(T1 t1, T2 t2, T3 t3, T4 t4, T5 t5);
    public delegate void Action<T1, T2, T3, T4, T5, T6>(T1 t1, T2 t2, T3 t3, T4 t4, T5 t5, T6 t6);

    /// <summary>
    /// TResult comes last in every Method declaration, as in System.Func.
    /// </summary>
    public delegate TResult Method<TResult>();
    public delegate TResult Method<T1, TResult>(T1 t1);
    public delegate TResult Method<T1, T2, TResult>(T1 t1, T2 t2);
    public delegate TResult Method<T1, T2, T3, TResult>(T1 t1, T2 t2, T3 t3);
    public delegate TResult Method<T1, T2, T3, T4, TResult>(T1 t1, T2 t2, T3 t3, T4 t4);
    public delegate TResult Method<T1, T2, T3, T4, T5, TResult>(T1 t1, T2 t2, T3 t3, T4 t4, T5 t5);
    public delegate TResult Method<T1, T2, T3, T4, T5, T6, TResult>(T1 t1, T2 t2, T3 t3, T4 t4, T5 t5, T6 t6);
}
