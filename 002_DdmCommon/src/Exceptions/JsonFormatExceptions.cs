using System;

namespace DdmCommon.Exceptions
{
    /// <summary>
    /// In some cases, Json files might be invalid or outdated.
    /// When this happens, throw below exceptions.
    /// </summary>

    /// <summary>
    /// An invalid Json file will throw <see cref="System.Text.Json.JsonException"/>.
    /// This might happen if the file was manually modified/tampered.
    /// </summary>
    public class InvalidJsonFormat : Exception
    {
        public InvalidJsonFormat()
        { 
        }
    }

    /// <summary>
    /// A file with an valid Json format may have invalid content.
    /// This can occur if the Json format was upgraded without updating accordingly.
    /// </summary>
    public class InvalidJsonContent : Exception
    {
        public InvalidJsonContent()
        { 
        }
    }
}
