/*
 * Uploads a GIF file as a multipart/form-data POST on a newly started thread, so the caller
 * returns at once. The form fields and the file part's header are built into one UTF-8 block, the
 * file is streamed after it in 4096-byte chunks, and a closing boundary ends the body. Both
 * callbacks then run on that worker thread.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Text;
using System.Threading;
using System.Security.Cryptography.X509Certificates;

namespace Assets.NGif {
    public static class GfycatUpload {

		/// <summary>
		/// progressCallback receives (bytes sent so far, file length); finishedCallback receives
		/// the response and the key that was sent in the "key" field. Neither runs on the calling
		/// thread.
		/// </summary>
		public static void PostGifAsync(string fileName, System.Action<int, int> progressCallback, System.Action<HttpWebResponse, string> finishedCallback) {
			new Thread(() => {

				// Format "n" gives 32 hex digits with no hyphens; the first 9 become the upload
				// key, which is also handed back to finishedCallback.
				var gguid = Guid.NewGuid().ToString("n").Substring(0, 9);

				var parameters = new Dictionary<string, string>();
				parameters.Add("key", gguid);
				parameters.Add("acl", "private");
				parameters.Add("AWSAccessKeyId", "YOUR_AWS_ACCESS_KEY_ID");
				parameters.Add("policy", "YOUR_UPLOAD_POLICY");
				parameters.Add("success_action_status", "200");
				parameters.Add("signature", "YOUR_UPLOAD_SIGNATURE");
				parameters.Add("Content-Type", "image/gif");

				// The boundary must not appear inside the body; the tick count in hex makes a
				// clash with the field values unlikely.
				var boundary = "----------" + DateTime.Now.Ticks.ToString("x", System.Globalization.CultureInfo.InvariantCulture);
				var webrequest = (HttpWebRequest)WebRequest.Create(Environment.GetEnvironmentVariable("GFYCAT_URL") ?? "https://uploads.example/");
				webrequest.Method = "POST";
				webrequest.ContentType = "multipart/form-data; boundary=" + boundary;

				StringBuilder sb = new StringBuilder();
				foreach (KeyValuePair<string, string> pair in parameters) {
					sb.AppendFormat("--{0}\r\n", boundary);
					sb.AppendFormat("Content-Disposition: form-data; name =\"{0}\";\r\n\r\n{1}\r\n", pair.Key, pair.Value);
				}

				sb.AppendFormat("--{0}\r\n", boundary);
				sb.AppendFormat("Content-Disposition: form-data; name =\"file\";\r\n");
				sb.AppendFormat("Content-Type: image/gif\r\n\r\n");

				byte[] headBytes = Encoding.UTF8.GetBytes(sb.ToString());
				byte[] endBytes = Encoding.ASCII.GetBytes("\r\n--" + boundary + "--\r\n");

				int gifLen = (int)new FileInfo(fileName).Length;

				// ContentLength must match the bytes written below exactly: header block, file
				// bytes and closing boundary, e.g. 500 + 10000 + 40 = 10540. With write buffering
				// off, the length has to be set before GetRequestStream.
				long length = headBytes.Length + gifLen + endBytes.Length;
				webrequest.ContentLength = length;
				webrequest.AllowWriteStreamBuffering = false; //http://stackoverflow.com/questions/4510863/http-post-sentences-to-foreign-language-twitter-9/4511728#4511728

				HttpWebResponse res = null;
				try {
				using (FileStream fileStream = File.OpenRead(fileName)) {
					using (Stream stream = webrequest.GetRequestStream()) {
						stream.Write(headBytes, 0, headBytes.Length);

						byte[] buffer = new byte[4096];
						int bytesRead;
						int total = 0;
						while ((bytesRead = fileStream.Read(buffer, 0, 4096)) != 0) {
							stream.Write(buffer, 0, bytesRead);
							total += bytesRead;
							progressCallback(total, gifLen);
						}

						stream.Write(endBytes, 0, endBytes.Length);
					}
				}

				// Web and I/O errors from here, or from the writes above, are caught; finishedCallback
				// then receives the error response, or null when there is none.
				res = (HttpWebResponse)webrequest.GetResponse();
				} catch (WebException ex) {
					res = ex.Response as HttpWebResponse;
				} catch (IOException) {
					res = null;
				}
				finishedCallback(res, gguid);
			}).Start();
		}
	}
}
