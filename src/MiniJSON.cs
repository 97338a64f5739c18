/*
 * Uses System.Text.Json to parse the whole text first. Then convert walks the parsed tree
 * recursively into the older collection types, so callers cast each result to Hashtable,
 * ArrayList, double, string or bool.
 */
using System.Collections;
using System.Text.Json;

namespace FruitPop
{
	/// <summary>
	/// Decodes JSON text: objects become Hashtables, arrays ArrayLists, numbers doubles; text that
	/// is not JSON gives null.
	/// </summary>
	public class MiniJSON
	{
		public static object jsonDecode(string json)
		{
			if (json == null)
				return null;

			try
			{
				using (JsonDocument document = JsonDocument.Parse(json))
				{
					return convert(document.RootElement);
				}
			}
			catch (JsonException)
			{
				// Malformed text returns null, the same result as a JSON null literal, so callers
				// cannot tell the two apart.
				return null;
			}
		}

		private static object convert(JsonElement element)
		{
			switch (element.ValueKind)
			{
			case JsonValueKind.Object:
				Hashtable table = new Hashtable();
				foreach (JsonProperty property in element.EnumerateObject())
					table[property.Name] = convert(property.Value);
				return table;
			case JsonValueKind.Array:
				ArrayList list = new ArrayList();
				foreach (JsonElement item in element.EnumerateArray())
					list.Add(convert(item));
				return list;
			case JsonValueKind.Number:
				return element.GetDouble();
			case JsonValueKind.String:
				return element.GetString();
			case JsonValueKind.True:
				return true;
			case JsonValueKind.False:
				return false;
			default:
				return null;
			}
		}
	}
}
