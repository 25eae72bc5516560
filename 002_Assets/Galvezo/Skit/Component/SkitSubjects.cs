/*
 * Routes commands to listeners. Producers push commands into the execution or cancellation
 * observer, and listeners subscribe to Execution<T> or Cancellation<T> to receive only commands of
 * type T.
 */
using System;
using System.Linq;
using UniRx;
using Galvezo.Utility;

namespace Galvezo.Skit.Component {
    public class SkitSubjects : Singleton<SkitSubjects> {
        public IObserver<AbstractCommand> ExecutionObserver { get { return execution; } }
        public IObserver<AbstractCommand> CancellationObserver { get { return cancellation; } }

        private Subject<AbstractCommand> execution = new Subject<AbstractCommand>();
        private Subject<AbstractCommand> cancellation = new Subject<AbstractCommand>();

        /// <summary>
        /// Type here is a generic parameter, not System.Type. The Where filter drops other commands
        /// before the cast, and subclasses of Type also pass.
        /// </summary>
        private static IObservable<Type> DrawUpObservable<Type>(IObservable<AbstractCommand> source) where Type : AbstractCommand {
            return source.Where(x => x is Type).Cast<AbstractCommand, Type>();
        }

        public IObservable<Type> Execution<Type>() where Type : AbstractCommand {
            return DrawUpObservable<Type>(execution.AsObservable());
        }

        public IObservable<Type> Cancellation<Type>() where Type : AbstractCommand {
            return DrawUpObservable<Type>(cancellation.AsObservable());
        }
    }
}
