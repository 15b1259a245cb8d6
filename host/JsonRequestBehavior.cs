using System.IO;
using System.Runtime.Serialization.Json;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using System.ServiceModel.Web;
using System.Xml;
using System.Xml.Linq;

namespace WcfSolvalioHost
{
    // Mono's WCF misreads a wrapped JSON request of more than one member, and turns each CR in its strings
    // into LF. The binding hands every request body on raw (RawMapper); for the operations that take the
    // default wrapped JSON body, this reads the JSON bytes and each parameter from the member of its name.
    // Replies and the operations with their own UriTemplate are left to WebHttpBehavior.
    public class JsonRequestBehavior : WebHttpBehavior
    {
        public class RawMapper : WebContentTypeMapper
        {
            public override WebContentFormat GetMessageFormatForContentType(string contentType)
            {
                return WebContentFormat.Raw;
            }
        }

        protected override IDispatchMessageFormatter GetRequestDispatchFormatter(OperationDescription operation, ServiceEndpoint endpoint)
        {
            if (operation.Behaviors.Find<WebGetAttribute>() != null || operation.Behaviors.Find<WebInvokeAttribute>() != null)
                return base.GetRequestDispatchFormatter(operation, endpoint);
            return new NamedMemberFormatter(operation.Messages[0]);
        }

        private class NamedMemberFormatter : IDispatchMessageFormatter
        {
            private readonly MessageDescription request;

            public NamedMemberFormatter(MessageDescription request)
            {
                this.request = request;
            }

            public void DeserializeRequest(Message message, object[] parameters)
            {
                // Mono's raw message holds the request body in its Stream property.
                MemoryStream json = new MemoryStream();
                if (!message.IsEmpty)
                    ((Stream)message.GetType().GetProperty("Stream").GetValue(message)).CopyTo(json);
                XElement body = json.Length == 0 ? new XElement("root")
                    : XElement.Load(JsonReaderWriterFactory.CreateJsonReader(json.GetBuffer(), 0, (int)json.Length, XmlDictionaryReaderQuotas.Max));
                foreach (MessagePartDescription part in request.Body.Parts)
                {
                    XElement member = body.Element(part.Name);
                    parameters[part.Index] = member == null || (string)member.Attribute("type") == "null" ? null : member.Value;
                }
            }

            public Message SerializeReply(MessageVersion messageVersion, object[] parameters, object result)
            {
                throw new System.NotSupportedException();
            }
        }
    }
}
