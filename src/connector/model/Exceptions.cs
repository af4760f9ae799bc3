using System;

namespace com.melmedex.ingress.connector.model
{
    /// <summary>An error that the EKM client or its server reports.</summary>
    public class EkmException : Exception
    {
        public EkmException(string message) : base(message)
        {
        }

        public EkmException(string message, string longError) : base(message)
        {
            LongError = longError;
        }

        /// <summary>The server's detailed account of the error, when it sent one.</summary>
        public string LongError { get; }
    }

    /// <summary>Thrown for a property or item name that ModelSpec.IsValidItemName rejects or that is taken.</summary>
    public class InvalidNameException : Exception
    {
        public InvalidNameException() : base("Invalid or duplicate name")
        {
        }
    }

    /// <summary>One version of an object under version control.</summary>
    public class VersionHistoryItem
    {
        public string Comment { get; set; }

        public DateTime Date { get; set; }

        public string Username { get; set; }

        public string Version { get; set; }
    }
}
