/*
 * Serializable save record holding version, timestamp, salt and hash, whose ToString lists public
 * fields by reflection.
 */
using System.Reflection;
using System.Text;

[System.Serializable]
public class BaseSaveObject {
    public int version;
    public string timestamp;
    public string salt;
    public string hash;
    
    public override string ToString()
    {
        var info = new StringBuilder();
        info.Append("\n");
        // GetType gives the runtime type, so subclass public fields print too, one "name: value"
        // per line; properties are skipped.
        var fields = GetType().GetFields(BindingFlags.Public | BindingFlags.Instance);
        foreach (var field in fields)
        {
            info.AppendFormat("{0}: {1}",field.Name, field.GetValue(this));
            info.Append("\n");
        }
        return info.ToString();
    }
}
