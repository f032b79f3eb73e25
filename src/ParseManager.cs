using Parse;
using System.Collections.Generic;
using Boomlagoon.JSON;
using System;

/// <summary>
/// Only for use with cloud code related functions: this should NOT be used for normal Parse SDK stuffs. 
/// </summary>
public static class ParseManager
{    
    /// <summary>
    /// Execute a Cloud Code function with parameters and pass its result, cast to T, to the callback;
    /// a failed call is logged and passes the default of T
    /// </summary>
    public static void RunCloudCode<T>(string function, Dictionary<string, object> paramaters, Action<T> callback) {
        Parse.ParseCloud.CallFunctionAsync<object>(function, paramaters).ContinueWith(t =>
        {
            if(t.Exception != null) {
                Logger.Exception(t.Exception);
            }
            callback(t.IsFaulted || t.IsCanceled ? default(T) : (T)t.Result);
        });
    }

    /// <summary>
    /// Execute a Cloud Code function with parameters and pass its parsed JSON result to success, or to error if it holds an error or the call failed
    /// </summary>
    public static void RunCloudCode(string function, Dictionary<string, object> paramaters, System.Action<JSONObject> success, System.Action<JSONObject> error) {
        Parse.ParseCloud.CallFunctionAsync<string>(function, paramaters).ContinueWith(t =>
        {
            JSONObject json = t.IsFaulted || t.IsCanceled ? JSONObject.Parse("{\"error\":\"Internal server error\"}") : JSONObject.Parse(t.Result);
            if(!json.ContainsKey("error")) {
                success(json);
            } else {
                error(json);
            }
        });
    }

}
