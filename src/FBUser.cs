/*
 * Holds a user's id, name and a Hashtable of extra fields, read through a typed lookup with a
 * default.
 */
using System.Collections;

/// <summary>
/// Main User object
/// </summary>
public class FBUser
{
    public string Id;
    public string Name;
    public Hashtable Fields;

    public FBUser() : this("", "", new Hashtable())
    {
    }

    public FBUser(string id, string name, Hashtable fields)
    {
        Id = id;
        Name = name;
        Fields = fields;
    }

    public T GetFieldOrDefault<T>(string field, T value)
    {
        if (Fields.ContainsKey(field))
        {
            // A stored value of another type throws InvalidCastException instead of yielding the
            // default.
            return (T)Fields[field];
        }
        else
        {
            return value;
        }
    }
}
