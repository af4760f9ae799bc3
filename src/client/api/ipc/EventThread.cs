/*
 * Reads events from the local server's EventManager on a background thread, turning each reply's
 * XML into a ConnectorEvent. Start registers first to obtain the id, and Run then passes that id
 * to every getEvent poll. What happens to an event depends on whether a listener was given.
 * Without one, Handle reacts to closed connections and to server termination. With one, Deliver
 * maps the transfer reason to a listener callback. Either method's boolean result decides whether
 * polling goes on.
 */
using System;
using System.Threading;
using System.Xml.Serialization;
using CookComputing.XmlRpc;
using com.melmedex.ingress.client.api.utils;
using com.melmedex.ingress.connector.schema;
using com.melmedex.ingress.connector.utils;
using log4net;

namespace com.melmedex.ingress.client.api.ipc
{
    /// <summary>
    /// Polls the local server's EventManager on a thread of its own. Without a listener it is the
    /// process-wide handler (closed connections, server shutdown); with one it delivers a transfer's
    /// events to that listener and ends after the transfer's last event.
    /// </summary>
    public class EventThread
    {
        /// <summary>The key under which getEvent returns the ConnectorEvent XML.</summary>
        public const string EVENT = "event";

        private static ILog log = LogFactory.GetLogger(typeof(EventThread));
        /// <summary>
        /// A single serializer is built once and shared by every EventThread to read the
        /// ConnectorEvent XML.
        /// </summary>
        private static XmlSerializer serializer = new XmlSerializer(typeof(ConnectorEvent));

        private IEventManager eventManager;
        private TransferEventListener listener;
        private string id;
        internal Thread pollingThread;

        public EventThread(IEventManager eventManager) : this(eventManager, null)
        {
        }

        public EventThread(IEventManager eventManager, TransferEventListener listener)
        {
            this.eventManager = eventManager;
            this.listener = listener;
            pollingThread = new Thread(Run);
            // As a background thread, a poller that is still waiting does not keep the process
            // from exiting.
            pollingThread.IsBackground = true;
        }

        /// <summary>Registers with the server, so that GetId has the id, and starts polling.</summary>
        public void Start()
        {
            // The id must be set before the thread starts, because Run sends it with every poll.
            // GetId returns null until Start has been called.
            id = eventManager.register();
            pollingThread.Start();
        }

        public string GetId()
        {
            return id;
        }

        private void Run()
        {
            try
            {
                bool running = true;
                while (running)
                {
                    XmlRpcStruct reply = eventManager.getEvent(id);
                    IpcExceptionUtils.CheckForException(reply);
                    // A reply without the EVENT key leads straight to the next poll.
                    if (reply.ContainsKey(EVENT))
                    {
                        ConnectorEvent connectorEvent = (ConnectorEvent)Utils.DeserializeStringToObject((string)reply[EVENT], serializer);
                        // For example, a COMPLETED event passed to Deliver returns false, so the
                        // loop ends after TransferCompleted has run.
                        running = listener != null ? Deliver(new TransferEvent(connectorEvent)) : Handle(connectorEvent);
                    }
                }
                // Only a listener thread unregisters. The process-wide thread stops on TERMINATED
                // without unregistering.
                if (listener != null)
                    eventManager.unregister(id);
            }
            catch (Exception e)
            {
                // An exception from the poll, from deserialization or from a listener callback
                // ends polling for good. Unregistration is then skipped.
                log.Error("Event thread " + id + " ended", e);
            }
        }

        /// <summary>The process-wide events; false once the server is going down.</summary>
        private bool Handle(ConnectorEvent connectorEvent)
        {
            switch (connectorEvent.reason)
            {
                case ConnectorEventReason.CONNECTION_CLOSED:
                    ConnectionFactory.ConnectionClosed(connectorEvent.source);
                    return true;
                case ConnectorEventReason.TERMINATED:
                    ProcessManager.ServerTerminated();
                    return false;
                default:
                    // Reasons other than these two are ignored and polling continues.
                    return true;
            }
        }

        /// <summary>Calls the listener method of the event's reason; false after the transfer's last event.</summary>
        private bool Deliver(TransferEvent transferEvent)
        {
            switch (transferEvent.Reason)
            {
                case TransferEventReason.STARTED:
                    listener.TransferStarted(transferEvent);
                    break;
                case TransferEventReason.PROGRESS:
                    listener.TransferProgress(transferEvent);
                    break;
                case TransferEventReason.FILE_DOWNLOADED:
                    listener.FileDownloaded(transferEvent);
                    break;
                case TransferEventReason.METADATA_EXTRACTION_STARTED:
                    listener.MetadataExtractionStarted(transferEvent);
                    break;
                case TransferEventReason.METADATA_EXTRACTION_ENDED:
                    listener.MetadataExtractionEnded(transferEvent);
                    break;
                case TransferEventReason.COMPLETED:
                    listener.TransferCompleted(transferEvent);
                    return false;
                case TransferEventReason.CACHED:
                    listener.TransferCached(transferEvent);
                    return false;
                case TransferEventReason.ERROR:
                    listener.TransferFailed(transferEvent);
                    return false;
                case TransferEventReason.TERMINATED:
                    listener.TransferCanceled(transferEvent);
                    return false;
            }
            // Reasons not listed above, and the non-final ones after their callback, keep the
            // thread polling.
            return true;
        }
    }
}
