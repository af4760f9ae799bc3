/*
 * Turns XML-RPC reply structs into results. Every reply is first checked for an error message,
 * which is thrown as an EkmException. The serialized model objects it carries are then
 * deserialized and bound to the given connection. Single-object replies read the OBJECT member;
 * list and set replies read the RESULT array.
 */
using System.Collections.Generic;
using System.Linq;
using CookComputing.XmlRpc;
using com.melmedex.ingress.client.api.impl;
using com.melmedex.ingress.connector.model;

namespace com.melmedex.ingress.client.api.ipc
{
    public static class IpcExceptionUtils
    {
        public const string ERROR_MESSAGE = "errorMessage";
        public const string LONG_ERROR = "longError";

        /// <summary>Throws EkmException when the reply reports a failure; any other reply passes.</summary>
        public static void CheckForException(XmlRpcStruct reply)
        {
            if (reply != null && reply.ContainsKey(ERROR_MESSAGE))
            {
                // A reply without LONG_ERROR reads as null there, since a Hashtable gives null for
                // a missing key.
                throw new EkmException((string)reply[ERROR_MESSAGE], (string)reply[LONG_ERROR]);
            }
        }
    }

    /// <summary>Turns replies that carry serialized model objects into ModelObjects bound to a connection.</summary>
    public static class ObjectUtils
    {
        public static ModelObject GetModelObjectFromStruct(Connection conn, XmlRpcStruct reply)
        {
            IpcExceptionUtils.CheckForException(reply);
            string xml = reply != null ? reply[DataManagerImpl.OBJECT] as string : null;
            // A null reply, or a missing or empty OBJECT member, gives null instead of throwing.
            return string.IsNullOrEmpty(xml) ? null : Bind(conn, xml);
        }

        public static HashSet<ModelObject> GetSetOfModelObjectsFromStruct(Connection conn, XmlRpcStruct reply)
        {
            // Duplicates collapse according to ModelObject's own equality.
            return new HashSet<ModelObject>(GetListOfModelObjectsFromStruct(conn, reply));
        }

        public static List<ModelObject> GetListOfModelObjectsFromStruct(Connection conn, XmlRpcStruct reply)
        {
            IpcExceptionUtils.CheckForException(reply);
            object[] items = reply != null ? reply[DataManagerImpl.RESULT] as object[] : null;
            // A missing RESULT gives an empty list; every item must be an XML string.
            return (items ?? new object[0]).Select(xml => Bind(conn, (string)xml)).ToList();
        }

        private static ModelObject Bind(Connection conn, string xml)
        {
            ModelObject modelObject = ModelObject.Deserialize(xml);
            // Each object gets the connection the reply came from.
            modelObject.connection = conn;
            return modelObject;
        }
    }
}
