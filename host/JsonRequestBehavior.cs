using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using System.ServiceModel.Web;
using System.Xml.Linq;

namespace WcfSolvalioHost
{
    // Mono's WCF misreads a wrapped JSON request of more than one member. For the operations that take
    // the default wrapped JSON body, this reads each parameter from the member of its name; replies and the
    // operations with their own UriTemplate are left to WebHttpBehavior.
    public class JsonRequestBehavior : WebHttpBehavior
    {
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
                XElement body = message.IsEmpty ? new XElement("root") : XElement.Load(message.GetReaderAtBodyContents());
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
