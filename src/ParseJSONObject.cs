/*
 * Builds a string-keyed dictionary with chainable Add calls and exposes it through Get.
 */
using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// Wrapper for the parse sdk.
/// </summary>
public class ParseJSONObject {
    Dictionary<string, object> data = new Dictionary<string, object>();

    public ParseJSONObject() {

    }

    /// <summary>
    /// Copies the entries into a new dictionary; reference-type values are shared, not cloned.
    /// </summary>
    public ParseJSONObject(ParseJSONObject other) {
        foreach(var item in other.data) {
            data.Add(item.Key, item.Value);    
        }
    }

    /// <summary>
    /// Throws on a duplicate key, as Dictionary.Add does.
    /// </summary>
    public ParseJSONObject Add(string key, object value) {
        data.Add(key, value);
        return this;
    }

    /// <summary>
    /// Returns the live dictionary, so a caller's changes show up in this object.
    /// </summary>
    public Dictionary<string, object> Get() {
        return data;
    }
}
