/*
 * Sends synchronous HTTP GET and form-encoded POST requests and returns the response body read as
 * UTF-8 text, or the string "error" when no body can be got. Both wait with no timeout, and when
 * the server answers with an error status they return that response's body instead of throwing.
 */
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Net;


namespace WELMETIA
{
    class HttpRequest
    {
      public static string GET(string url)
        {
            HttpWebRequest req = WebRequest.Create(url) as HttpWebRequest;
            req.Method = "GET";
            // -1 is Timeout.Infinite, so the call blocks until the server answers or the
            // connection fails.
            req.Timeout = -1;
            HttpWebResponse  rsp;
            try
            {
                rsp = req.GetResponse() as HttpWebResponse;
               
            }catch( WebException  we){
                // WebException also covers error status codes, and taking its Response keeps the
                // server's body. When no connection was made, Response is null.
                rsp =  we.Response as HttpWebResponse;
             
            }
            // A null rsp makes GetResponseStream throw here, and this catch turns that and any
            // read failure into "error".
            try
            {
                StreamReader reader = new StreamReader(rsp.GetResponseStream(), Encoding.UTF8);
                string result = reader.ReadToEnd();
                rsp.Close();
                return result;
            }
            catch
            {
                return "error";
            }
        }
      public static string POST(string url, Dictionary<string, string> param)
      {
          HttpWebRequest req = WebRequest.Create(url) as HttpWebRequest;
          req.Method = "POST";
          req.Timeout = -1;
          req.ContentType = "application/x-www-form-urlencoded";
          // With null or empty param nothing is written and the request goes out without a body.
          if (param != null && param.Count > 0)
          {
              StringBuilder buffer = new StringBuilder();
              int i = 0;
              foreach (string key in param.Keys)
              {
                  // Keys and values are URL-encoded and joined as key=value pairs with & between
                  // them, e.g. a=1&b=x%26y.
                  if (i > 0)
                  {
                      buffer.AppendFormat("&{0}={1}", WebUtility.UrlEncode(key), WebUtility.UrlEncode(param[key]));
                  }
                  else
                  {
                      buffer.AppendFormat("{0}={1}", WebUtility.UrlEncode(key), WebUtility.UrlEncode(param[key]));
                  }
                  i++;
              }
              byte[] data = Encoding.UTF8.GetBytes(buffer.ToString());
              try
              {
              using (Stream stream = req.GetRequestStream())
              {
                  stream.Write(data, 0, data.Length);
              }
              }
              catch (WebException)
              {
                  return "error";//连接不上服务器
              }
          }
          HttpWebResponse  rsp;
          try
          {
              rsp = req.GetResponse() as HttpWebResponse;
          }
          catch(WebException e)
          {
              rsp = e.Response as HttpWebResponse;
          }
          if (rsp == null) return "error";//没有响应，如连接不上服务器
          // Unlike GET, a failure while reading here is not caught and reaches the caller.
          StreamReader reader = new StreamReader(rsp.GetResponseStream(), Encoding.UTF8);
          string result = reader.ReadToEnd();
          rsp.Close();
          return result;
        }


    }
}
