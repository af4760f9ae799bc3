// Stand-in for the XML-RPC.NET client library (namespace CookComputing.XmlRpc), which no package
// registry here serves. It holds only the members that the EKM client calls, plus the one XML-RPC
// codec that both this client side and the local server stand-in (stubs/EkmServer) use.
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Xml;
using System.Xml.Linq;

namespace CookComputing.XmlRpc
{
    /// <summary>An XML-RPC struct: member names to values.</summary>
    public class XmlRpcStruct : Hashtable
    {
    }

    /// <summary>What every proxy made by XmlRpcProxyGen offers besides its interface's methods.</summary>
    public interface IXmlRpcProxy
    {
        string Url { get; set; }

        /// <summary>Milliseconds a call may take.</summary>
        int Timeout { get; set; }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class XmlRpcMethodAttribute : Attribute
    {
        public XmlRpcMethodAttribute(string method)
        {
            Method = method;
        }

        public string Method { get; }
    }

    [AttributeUsage(AttributeTargets.Interface | AttributeTargets.Class)]
    public class XmlRpcUrlAttribute : Attribute
    {
        public XmlRpcUrlAttribute(string uri)
        {
            Uri = uri;
        }

        public string Uri { get; }
    }

    /// <summary>A fault response from the server.</summary>
    public class XmlRpcFaultException : Exception
    {
        public XmlRpcFaultException(int faultCode, string faultString) : base(faultString)
        {
            FaultCode = faultCode;
            FaultString = faultString;
        }

        public int FaultCode { get; }

        public string FaultString { get; }
    }

    public static class XmlRpcProxyGen
    {
        /// <summary>
        /// A proxy for the interface T whose methods carry XmlRpcMethod attributes. Url starts at
        /// the interface's XmlRpcUrl.
        /// </summary>
        public static T Create<T>()
        {
            object proxy = DispatchProxy.Create<T, XmlRpcClientProxy>();
            XmlRpcUrlAttribute url = typeof(T).GetCustomAttribute<XmlRpcUrlAttribute>();
            ((IXmlRpcProxy)proxy).Url = url != null ? url.Uri : null;
            return (T)proxy;
        }
    }

    /// <summary>Posts a methodCall to Url for each interface method and reads the methodResponse.</summary>
    public class XmlRpcClientProxy : DispatchProxy
    {
        private static readonly HttpMessageHandler handler = new SocketsHttpHandler();

        private string url;

        private int timeout = 100000;

        protected override object Invoke(MethodInfo method, object[] args)
        {
            if (method.DeclaringType == typeof(IXmlRpcProxy))
            {
                switch (method.Name)
                {
                    case "get_Url": return url;
                    case "set_Url": url = (string)args[0]; return null;
                    case "get_Timeout": return timeout;
                    default: timeout = (int)args[0]; return null;
                }
            }
            XmlRpcMethodAttribute attribute = method.GetCustomAttribute<XmlRpcMethodAttribute>();
            string name = attribute != null ? attribute.Method : method.Name;
            string request = XmlRpcCodec.FormatCall(name, args ?? new object[0]);
            string response;
            try
            {
                using (HttpClient client = new HttpClient(handler, false))
                {
                    client.Timeout = TimeSpan.FromMilliseconds(timeout);
                    HttpContent content = new StringContent(request, Encoding.UTF8, "text/xml");
                    HttpResponseMessage reply = client.PostAsync(url, content).GetAwaiter().GetResult();
                    reply.EnsureSuccessStatusCode();
                    response = reply.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                }
            }
            catch (HttpRequestException e)
            {
                // Every HttpRequestException, including one from a non-success HTTP status,
                // becomes a WebException with status ConnectFailure and no response. The library's
                // HttpWebRequest-based client reports an HTTP error status as ProtocolError with
                // the response attached.
                throw new WebException(e.Message, e, WebExceptionStatus.ConnectFailure, null);
            }
            return XmlRpcCodec.ConvertTo(XmlRpcCodec.ParseResponse(response), method.ReturnType);
        }
    }

    /// <summary>
    /// Reads and writes XML-RPC messages: string, boolean, int, double, dateTime.iso8601, array
    /// (read as object[]), struct (read as XmlRpcStruct), and nil for null.
    /// </summary>
    public static class XmlRpcCodec
    {
        public static string FormatCall(string method, object[] args)
        {
            XElement call = new XElement("methodCall", new XElement("methodName", method),
                new XElement("params", args.Select(a => new XElement("param", WriteValue(a)))));
            return call.ToString(SaveOptions.DisableFormatting);
        }

        public static string ParseCall(string xml, out object[] args)
        {
            XElement call = XElement.Parse(xml);
            XElement parameters = call.Element("params");
            args = parameters == null ? new object[0]
                : parameters.Elements("param").Select(p => ReadValue(p.Element("value"))).ToArray();
            return call.Element("methodName").Value.Trim();
        }

        public static string FormatResponse(object value)
        {
            return new XElement("methodResponse",
                new XElement("params", new XElement("param", WriteValue(value)))).ToString(SaveOptions.DisableFormatting);
        }

        public static string FormatFault(int code, string message)
        {
            XmlRpcStruct fault = new XmlRpcStruct();
            fault["faultCode"] = code;
            fault["faultString"] = message;
            return new XElement("methodResponse", new XElement("fault", WriteValue(fault))).ToString(SaveOptions.DisableFormatting);
        }

        /// <summary>The response's value; a fault throws XmlRpcFaultException.</summary>
        public static object ParseResponse(string xml)
        {
            XElement response = XElement.Parse(xml);
            XElement fault = response.Element("fault");
            if (fault != null)
            {
                XmlRpcStruct members = (XmlRpcStruct)ReadValue(fault.Element("value"));
                throw new XmlRpcFaultException(Convert.ToInt32(members["faultCode"]), (string)members["faultString"]);
            }
            return ReadValue(response.Element("params").Element("param").Element("value"));
        }

        /// <summary>Turns a value as read into the type a method declares (arrays element by element).</summary>
        public static object ConvertTo(object value, Type type)
        {
            if (value == null || type == typeof(void) || type.IsInstanceOfType(value))
            {
                return type == typeof(void) ? null : value;
            }
            if (type.IsArray && value is object[] items)
            {
                Array array = Array.CreateInstance(type.GetElementType(), items.Length);
                for (int i = 0; i < items.Length; i++)
                {
                    array.SetValue(ConvertTo(items[i], type.GetElementType()), i);
                }
                return array;
            }
            return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }

        private static XElement WriteValue(object value)
        {
            object content;
            switch (value)
            {
                case null:
                    content = new XElement("nil");
                    break;
                case string s:
                    content = new XElement("string", s);
                    break;
                case bool b:
                    content = new XElement("boolean", b ? "1" : "0");
                    break;
                case int or short or byte:
                    content = new XElement("int", Convert.ToInt32(value));
                    break;
                case double or float or long or decimal:
                    content = new XElement("double", Convert.ToDouble(value).ToString("R", CultureInfo.InvariantCulture));
                    break;
                case DateTime d:
                    content = new XElement("dateTime.iso8601", d.ToString("yyyyMMdd'T'HH':'mm':'ss", CultureInfo.InvariantCulture));
                    break;
                case IDictionary map:
                    content = new XElement("struct", map.Keys.Cast<object>().Select(k =>
                        new XElement("member", new XElement("name", k.ToString()), WriteValue(map[k]))));
                    break;
                case IEnumerable list:
                    content = new XElement("array", new XElement("data", list.Cast<object>().Select(WriteValue)));
                    break;
                default:
                    // Values of any other type are sent as their ToString text, whereas the
                    // library refuses unsupported types with an exception.
                    content = new XElement("string", value.ToString());
                    break;
            }
            return new XElement("value", content);
        }

        private static object ReadValue(XElement value)
        {
            XElement typed = value.Elements().FirstOrDefault();
            if (typed == null)
            {
                return value.Value;
            }
            string text = typed.Value;
            switch (typed.Name.LocalName)
            {
                case "nil":
                    return null;
                case "boolean":
                    return text.Trim() == "1" || text.Trim() == "true";
                case "int":
                case "i4":
                    return int.Parse(text.Trim(), CultureInfo.InvariantCulture);
                case "double":
                    return double.Parse(text.Trim(), CultureInfo.InvariantCulture);
                case "dateTime.iso8601":
                    return DateTime.ParseExact(text.Trim(), new[] { "yyyyMMdd'T'HH':'mm':'ss", "yyyy-MM-dd'T'HH':'mm':'ss" },
                        CultureInfo.InvariantCulture, DateTimeStyles.None);
                case "struct":
                    XmlRpcStruct members = new XmlRpcStruct();
                    foreach (XElement member in typed.Elements("member"))
                    {
                        members[member.Element("name").Value] = ReadValue(member.Element("value"));
                    }
                    return members;
                case "array":
                    return typed.Element("data").Elements("value").Select(ReadValue).ToArray();
                default:
                    return text;
            }
        }
    }
}
