/*
 * Coroutines that wrap UnityWebRequest for server calls and image downloads; callers must run them
 * with StartCoroutine. Both SendRequest overloads show the Wait view while the request runs and
 * pass the response body as a string to the callback. The image methods show no wait view. On a
 * network or HTTP error, every method only logs the error and never calls the callback, so the
 * caller gets no signal of failure.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;
using System.Text;
using System;
using LitJson;

public class HttpHelper
{
    public static IEnumerator SendRequest(object message, string url, Action<string> callback = null)
    {
        // LitJson serializes the message's public members into the JSON body, which is then sent
        // as UTF-8 bytes.
        string text = JsonMapper.ToJson(message);
        Debug.Log("向服务端发送请求: " + url);

        //将message转换为字节序列
        byte[] postBytes = Encoding.UTF8.GetBytes(text);

        //初始化UnityWebRequest
        using UnityWebRequest request = new UnityWebRequest(url, "POST");
        request.uploadHandler = new UploadHandlerRaw(postBytes);
        request.SetRequestHeader("Content-Type", "application/json;charset=utf-8");
        request.downloadHandler = new DownloadHandlerBuffer();
        View.OpenViewNoStack(ViewIndex.Wait);
        yield return request.SendWebRequest();
        // Wait closes as soon as the request completes and before the error check, so it also
        // closes on failure.
        View.CloseViewNoStack(ViewIndex.Wait);
        if(request.isNetworkError || request.isHttpError)
        {
            Debug.Log("Error : " + request.error);
        }
        else
        {
            string txt = request.downloadHandler.text;
            Debug.Log("Receive : " + txt);
            callback?.Invoke(txt);

        }
    }

    public static IEnumerator SendRequest(string url, Action<string> callback = null)
    {
        using UnityWebRequest www = UnityWebRequest.Get(url);
        View.OpenViewNoStack(ViewIndex.Wait);
        yield return www.SendWebRequest();
        View.CloseViewNoStack(ViewIndex.Wait);

        if (www.isNetworkError || www.isHttpError)
        {
            Debug.Log(www.error);
        }
        else
        {
            Debug.Log(www.downloadHandler.text);
            callback?.Invoke(www.downloadHandler.text);
        }
    }

    public static IEnumerator GetSprite(string url, Action<Sprite> callback = null)
    {
        using UnityWebRequest request = new UnityWebRequest(url);
        // The true argument keeps the downloaded texture readable on the CPU.
        DownloadHandlerTexture downloadHandlerTex = new DownloadHandlerTexture(true);
        request.downloadHandler = downloadHandlerTex;
        yield return request.SendWebRequest();
        if (request.isNetworkError || request.isHttpError)
        {
            Debug.Log(request.error);
        }
        else
        {
            Texture2D tex = downloadHandlerTex.texture;
            // The sprite covers the whole texture with a centred pivot, so the texture must stay
            // alive as long as the sprite is in use.
            Sprite sprite = Sprite.Create(tex, new Rect(0f, 0f, tex.width, tex.height), new Vector2(0.5f, 0.5f));

            callback?.Invoke(sprite);
        }
    }

    public static IEnumerator GetTexture(string url, Action<byte[]> callback = null)
    {
        using UnityWebRequest request = new UnityWebRequest(url);
        // EncodeToPNG needs a readable texture, which the true argument provides.
        DownloadHandlerTexture downloadHandlerTex = new DownloadHandlerTexture(true);
        request.downloadHandler = downloadHandlerTex;
        yield return request.SendWebRequest();
        if (request.isNetworkError || request.isHttpError)
        {
            Debug.Log(request.error);
        }
        else
        {
            Texture2D tex = downloadHandlerTex.texture;
            byte[] bytes = tex.EncodeToPNG();
            // The texture is destroyed once its PNG bytes are taken, so only the byte array
            // outlives the call.
            Texture2D.Destroy(tex);

            callback?.Invoke(bytes);
        }
    }
}
