/*
 * Sends blocking HTTP requests and returns each response body as a string. Plain GET and
 * form-encoded POST go through HttpWebRequest, and multipart file uploads go through HttpClient.
 * Every method waits for the full response before it returns, so the caller's thread is held until
 * the server answers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;

namespace PrisaDex
{
    public class HttpUtils
    {
        public static String Get(String url)
        {
            // Decodes the response body as UTF-8.
            return HttpUtils.Get(url, Encoding.UTF8);
        }
        public static String Get(String url, Encoding encoding)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = "GET";
            // For error status codes, GetResponse throws a WebException instead of returning a
            // response.
            HttpWebResponse response = (HttpWebResponse)request.GetResponse();
            //读取返回数据
            using (StreamReader reader = new StreamReader(response.GetResponseStream(), encoding))
            {
                return reader.ReadToEnd();
            }
        }
        public static string Post(string postUrl, string paramData, Encoding dataEncode)
        {
            string ret = string.Empty;
            // The one encoding converts the form string to bytes, is named as the charset in the
            // Content-Type header, and decodes the reply.
            byte[] byteArray = dataEncode.GetBytes(paramData); //转化

            HttpWebRequest webReq = (HttpWebRequest)WebRequest.Create(new Uri(postUrl));
            webReq.Method = "POST";
            webReq.ContentType = "application/x-www-form-urlencoded;charset=" + dataEncode.WebName;

            // The length counts bytes, not characters: "a=é" is 3 characters but 4 UTF-8 bytes. It
            // must be set before the request stream is opened.
            webReq.ContentLength = byteArray.Length;
            Stream newStream = webReq.GetRequestStream();
            newStream.Write(byteArray, 0, byteArray.Length);//写入参数
            newStream.Close();
            HttpWebResponse response = (HttpWebResponse)webReq.GetResponse();
            StreamReader sr = new StreamReader(response.GetResponseStream(), dataEncode);
            ret = sr.ReadToEnd();
            sr.Close();
            response.Close();
            newStream.Close();
            return ret;
        }
        public static String PostFile(string url, string file, string filename)
        {
            byte[] sourceByte = File.ReadAllBytes(file);
            MultipartFormDataContent content = new MultipartFormDataContent();
            // The file's bytes go under the form field "file". The filename argument is the name
            // the server sees, separate from the path on disk.
            content.Add(new ByteArrayContent(sourceByte), "file", filename);


            HttpClient client = new HttpClient();
            // Result blocks until the upload completes. The status code is not checked, so the
            // reply body is returned whatever the status.
            var r = client.PostAsync(url, content).Result;
            string result2 = r.Content.ReadAsStringAsync().Result;
            client.Dispose();
            return result2;
        }
        public static String PostFile(string url, string file, string filename,Dictionary<string,string> dic)
        {

            byte[] sourceByte = File.ReadAllBytes(file);
            MultipartFormDataContent content = new MultipartFormDataContent();
            content.Add(new ByteArrayContent(sourceByte), "file", filename);
            // Each dictionary entry is sent as an extra text field named by its key.
            foreach(String key in dic.Keys)
            {
                content.Add(new StringContent(dic[key]), key);
            }
            HttpClient client = new HttpClient();
            var r = client.PostAsync(url, content).Result;
            string result2 = r.Content.ReadAsStringAsync().Result;
            client.Dispose();
            return result2;
        }
    }
}
