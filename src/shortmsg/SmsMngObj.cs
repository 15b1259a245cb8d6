/*
 * Phone, email and message body of one registered short message.
 */
namespace WcfSolvalioLibrary.shortmsg
{
    public class SmsMngObj
    {
        public string Phone { get; set; }
        public string Email { get; set; }
        public string Body { get; set; }
    }
}
