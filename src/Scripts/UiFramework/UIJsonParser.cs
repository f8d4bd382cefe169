using System.Collections.Generic;
using JsonFx.Json;

/**
 * 제이슨을 파싱하여 Dictionary 형태로 제공
 */
public class JsonParser
{

    /**
     * json 형태로 인코딩해줌
     */
    public static string jsonWriter(object ob) {

        string jsonString = JsonWriter.Serialize(ob);

        return jsonString;
    }

    /**
     * json 형태를 decode
     */
    public static Dictionary<string, object> jsonReader(string jsonString) {
        
        return JsonReader.Deserialize(jsonString, typeof(Dictionary<string, object>)) as Dictionary<string, object>;
    }

    /**
     * json 형태를 decode ver Dictionary<string, string>
     */
    public static Dictionary<string, string> jsonStringReader(string jsonString) {
        
        return JsonReader.Deserialize<Dictionary<string, string>>(jsonString);
    }

    /**
     * json 형태를 decode ver Dictionary<string, object>[]
     */
    public static Dictionary<string, object>[] jsonArrayReader(string jsonString)
    {

        return JsonReader.Deserialize<Dictionary<string, object>[]>(jsonString);
    }

    /**
     * json 형태를 decode ver Dictionary<string, string>[]
     */
    public static Dictionary<string, string>[] jsonArrayStringReader(string jsonString)
    {

        return JsonReader.Deserialize<Dictionary<string, string>[]>(jsonString);
    }

    public static void dickeyLogView(Dictionary<string, object> dic) {

        Dictionary<string, object>.KeyCollection keyCol = dic.Keys;
        foreach(string col in keyCol) {
        }
    }
}
