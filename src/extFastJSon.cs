using System.Text.Json;

namespace Sydadex.Shared.JSon
{
    /// <summary>
    /// JSON text for the log writers. The fastJSON package is not served, so the work is handed to
    /// System.Text.Json, told to write public fields beside public properties as fastJSON does.
    /// </summary>
    public static class extFastJSon
    {
        private static readonly JsonSerializerOptions SerializerOptions = new JsonSerializerOptions { IncludeFields = true };

        /// <summary>
        /// Returns Item as JSON text; a null Item gives "null".
        /// </summary>
        public static string FastJSONSerialize<T>(T Item)
        {
            return JsonSerializer.Serialize<T>(Item, extFastJSon.SerializerOptions);
        }
    }
}
