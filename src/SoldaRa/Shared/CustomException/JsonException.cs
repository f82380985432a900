/*
 * Exception that carries a success flag, a session state and a message, and renders itself as a
 * JSON object when turned into a string.
 */
using Newtonsoft.Json;
using System;

namespace SoldaRa.Shared.CustomException
{
    public class JsonException : Exception
    {
        public bool IsSuccessfull { get;}
        public bool IsSessionActive { get;}
        public bool CanOpenNewSession { get;}
        public string ExceptionMessage { get; }
        /// <summary>
        /// Message feeds both the base Exception.Message and ExceptionMessage, so the two hold the
        /// same text.
        /// </summary>
        public JsonException(bool IsSuccessfull, bool IsSessionActive, string Message, bool CanOpenNewSession = false)
        : base(Message)
        {
            this.IsSuccessfull = IsSuccessfull;
            this.IsSessionActive = IsSessionActive;
            ExceptionMessage = Message;
            this.CanOpenNewSession = CanOpenNewSession;
        }
        /// <summary>
        /// Only Success, SessionActive and Message are written, so CanOpenNewSession is available
        /// solely through its property.
        /// </summary>
        public override string ToString()
        {
            // Create a new JSON object using the property values
            return Newtonsoft.Json.JsonConvert.SerializeObject(new
            {
                Success = IsSuccessfull,
                SessionActive = IsSessionActive,
                Message = ExceptionMessage,
            });
        }
    }
}
