/*
 * Carries an authentication failure across a data contract boundary as an ExceptionType category
 * plus a free-text message, each serialized as a data member.
 */
using System.Runtime.Serialization;

namespace Common.WebServiceTypes
{
    [DataContract]
    public class AuthenticationExceptionDetails
    {
        private ExceptionType _type;
        private string _message;

        [DataMember]
        public ExceptionType Type
        {
            get { return _type; }
            set { _type = value; }
        }

        [DataMember]
        public string Message
        {
            get { return _message; }
            set { _message = value; }
        }
    }
}
