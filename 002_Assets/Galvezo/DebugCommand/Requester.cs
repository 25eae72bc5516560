/*
 * Sends debug commands to the action server as JSON. It is a lazily created singleton. On first
 * access it registers a reply handler that logs each result and passes accepted command names to
 * CommandMapper.
 */
using Galvezo.Network.ActionServer;

namespace Galvezo.DebugCommand {
    public class Requester {
        static private Requester instance;

        public Requester() {
        }

        /// <summary>
        /// Wraps the parameter's JSON in a DebugCommand and sends it through the current session.
        /// </summary>
        public void Send(BaseParameter message) {
            var command = new SolteRex.Action.DebugCommand {
                Args = message.ToJson()
            };
            Session.Instance.Sender.SendDebugCommand(command);
        }

        /// <summary>
        /// The reply handler is registered only when a new instance is created.
        /// </summary>
        static public Requester Instance {
            get {
                if (instance == null) {
                    instance = new Requester();
                    Session.Instance.Receiver.OnRecvReplyDebugCommand += param => {
                        if (param.result) {
                            UnityEngine.Debug.Log("Command accepted!");
                            CommandMapper.ExecuteCallback(param.commandName);
                        } else {
                            UnityEngine.Debug.LogWarning("Command denied : " + param.error);
                        }
                    };
                }
                return instance;
            }
        }

        /// <summary>
        /// After this, the next access to Instance builds a new object and registers another reply
        /// handler.
        /// </summary>
        public void CleanUp() {
            instance = null;
        }

    }
}
