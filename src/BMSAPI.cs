using System;
using System.Collections;
using System.Text;
using Boomlagoon.JSON;
using UnityEngine;

/// <summary>
/// The game's web API client: requests go over WWW to BaseUrl plus the endpoint, and an answer
/// holding "error" (or a failed request) goes to the failure callback.
/// </summary>
public class BMSAPI : MonoBehaviour
{
    public delegate void SuccessfulResponse(JSONObject json);
    public delegate void FailedResponse(JSONObject error);

    /// <summary>Set by the start from the machine's settings.</summary>
    public static string BaseUrl = string.Empty;

    private static BMSAPI instance;

    public static BMSAPI Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new GameObject("BMSAPI").AddComponent<BMSAPI>();
                DontDestroyOnLoad(instance.gameObject);
            }
            return instance;
        }
    }

    public static string Endpoint(params string[] parts)
    {
        return string.Join("/", Array.ConvertAll(parts, Uri.EscapeDataString));
    }

    public void Fire(string endpoint, JSONObject data, SuccessfulResponse success, FailedResponse failure)
    {
        StartCoroutine(Request(endpoint, data, success, failure));
    }

    IEnumerator Request(string endpoint, JSONObject data, SuccessfulResponse success, FailedResponse failure)
    {
        WWW www = data == null ? new WWW(BaseUrl + endpoint) : new WWW(BaseUrl + endpoint, Encoding.UTF8.GetBytes(data.ToString()));
        yield return www;

        JSONObject json = www.error == null ? JSONObject.Parse(www.text) : null;
        if (json == null)
        {
            json = new JSONObject();
            json.Add("error", www.error ?? "Bad answer from the server");
        }
        if (json.ContainsKey("error"))
        {
            if (failure != null)
            {
                failure(json);
            }
        }
        else if (success != null)
        {
            success(json);
        }
    }
}
