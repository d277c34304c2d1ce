using UnityEngine;
using System;
using System.Globalization;
using LitJson;

public class JSONHelper
{
	// LitJson writes enums as numbers and reads them back by itself; its own DateTime text drops
	// the fraction of a second and the kind, so dates go as round-trip ("o") text.
	static JSONHelper()
	{
		JsonMapper.RegisterExporter<DateTime>((value, writer) => writer.Write(value.ToString("o", CultureInfo.InvariantCulture)));
		JsonMapper.RegisterImporter<string, DateTime>(text => DateTime.Parse(text, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind));
	}

	public static string ToJsonString(object obj)
	{
		return JsonMapper.ToJson(obj);
	}

	public static T ToJsonObject<T>(string json)
	{
		return JsonMapper.ToObject<T>(json);
	}
}
