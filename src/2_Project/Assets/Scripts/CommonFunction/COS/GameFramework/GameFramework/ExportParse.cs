/*
 * Defines the JSON value model: a wrapper interface for any JSON node, the kinds of value a node
 * can hold, and the token kinds. IJsonWrapper inherits both IList and IOrderedDictionary, so one
 * node can act as an array or an object. Its Is, Get and Set members expose the scalar kind.
 */
using System;


public interface IJsonWrapper : System.Collections.IList, System.Collections.Specialized.IOrderedDictionary
{
    bool IsArray
    {
        get;
    }

    bool IsBoolean
    {
        get;
    }

    bool IsDouble
    {
        get;
    }

    bool IsInt
    {
        get;
    }

    bool IsLong
    {
        get;
    }

    bool IsObject
    {
        get;
    }

    bool IsString
    {
        get;
    }

    bool GetBoolean ();
    double GetDouble ();
    int GetInt ();
    JsonType GetJsonType ();
    long GetLong ();
    string GetString ();

    void SetBoolean (bool val);
    void SetDouble (double val);
    void SetInt (int val);
    void SetJsonType (JsonType type);
    void SetLong (long val);
    void SetString (string val);

    string ToJson ();
    void ToJson (JsonWriter writer);
}

internal enum Condition
{
    InArray,
    InObject,
    NotAProperty,
    Property,
    Value
}

/// <summary>
/// None is 0, so it is the value of an unset JsonType field.
/// </summary>
public enum JsonType
{
    None,

    Object,
    Array,
    String,
    Int,
    Long,
    Double,
    Boolean
}

public enum JsonToken
{
    /// <summary>
    /// Null has no matching JsonType member.
    /// </summary>
    None,

    ObjectStart,
    PropertyName,
    ObjectEnd,
    ArrayStart,
    ArrayEnd,
    Int,
    Long,
    Double,
    String,
    Boolean,
    Null
}
