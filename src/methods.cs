/*
 * Helper routines: a reversible DES string cipher with a fixed key and IV, and SMTP mail sending.
 * Md5Encrypt and Md5Decrypt are instance methods and undo each other; Md5Decrypt expects the
 * Base64 text that Md5Encrypt returns. sendingMail is static and reports success as a boolean.
 */
using System;
using System.Linq;
using System.Text;
using System.Security.Cryptography;
using System.IO;
using System.Net.Mail;

namespace WELMETIA
{
    class methods
    {

        /// <summary>
        /// DES加密
        /// </summary>
        /// <param name="strSource"></param>
        /// <returns></returns>
        public string Md5Encrypt(string strSource)
        {
            // Text is encoded as GB2312 before encryption, so characters outside that code page
            // are replaced and do not survive a round trip through Md5Decrypt.
            byte[] bytIn = System.Text.Encoding.GetEncoding("GB2312").GetBytes(strSource);
            byte[] rgbKey = {0x73, 0x20, 0x62, 0x0A, 0xA0, 0xEF, 0xF8, 0xF9};
            byte[] rgbIV = {0x12, 0x34, 0x56, 0x78, 0x90, 0xAB, 0xCD, 0xEF};

            // The provider's default CBC mode with PKCS7 padding applies. FlushFinalBlock writes
            // the padded last block before the buffer is read, and the ciphertext is returned as
            // Base64.
            DESCryptoServiceProvider Tri_des = new DESCryptoServiceProvider();
            Tri_des.Key = rgbKey;
            Tri_des.IV = rgbIV;
            ICryptoTransform cTransform = Tri_des.CreateEncryptor();
            MemoryStream ms = new MemoryStream();
            CryptoStream cs = new CryptoStream(ms, cTransform, CryptoStreamMode.Write);
            cs.Write(bytIn, 0, bytIn.Length);
            cs.FlushFinalBlock();
            return Convert.ToBase64String(ms.ToArray());
        }

        /// <summary>
        /// DES解密
        /// </summary>
        /// <param name="Source"></param>
        /// <returns></returns>
        public string Md5Decrypt(string Source)
        {
            // Source must be Base64, or Convert.FromBase64String throws FormatException.
            // Ciphertext made with another key fails on padding with CryptographicException.
            byte[] bytIn = Convert.FromBase64String(Source);
            byte[] rgbKey = {0x73, 0x20, 0x62, 0x0A, 0xA0, 0xEF, 0xF8, 0xF9};
            byte[] rgbIV = {0x12, 0x34, 0x56, 0x78, 0x90, 0xAB, 0xCD, 0xEF};
            DESCryptoServiceProvider Tri_des = new DESCryptoServiceProvider();
            Tri_des.Key = rgbKey;
            Tri_des.IV = rgbIV;
            MemoryStream ms = new MemoryStream(bytIn, 0, bytIn.Length);
            ICryptoTransform cTransform = Tri_des.CreateDecryptor();
            CryptoStream cs = new CryptoStream(ms, cTransform, CryptoStreamMode.Read);
            // Decoding uses the same GB2312 code page as Md5Encrypt so the original text is
            // rebuilt.
            StreamReader sr = new StreamReader(cs, System.Text.Encoding.GetEncoding("GB2312"));
            return sr.ReadToEnd();
        }


        ///  <summary>
        ///  发送电子邮件
        ///  </summary>
        ///  <param name="mailTo">收件人邮箱地址</param>
        ///  <param name="title">邮件标题</param>
        ///  <param name="content">邮件内容</param>
        ///  <returns></returns>
        public static bool sendingMail(string mailTo,string title ,string content ,string sfile="")
        {
            string host = "smtp.126.com";//邮件提供商smtp地址
            string from = "noreply@mailer.example";//发送邮箱地址
            string pwd = "YOUR_SMTP_PASSWORD";//发送邮箱密码
            SmtpClient smtp = new SmtpClient();
            smtp.Host = host;   //设置发送服务器
            smtp.Port = 25; //发送端口
            
            // MailAddress checks the address format outside the try block, so a malformed mailTo
            // throws FormatException to the caller instead of returning false.
            MailAddress sender = new MailAddress(from); //发送者
            MailAddress reciver = new MailAddress(mailTo); //收件人  
            MailMessage message = new MailMessage(sender, reciver);
            message.Subject = title; //邮件主题  
            message.SubjectEncoding = System.Text.Encoding.UTF8;  //主题编码
            message.Body = content; //邮件内容
            message.BodyEncoding = System.Text.Encoding.UTF8;   //邮件内容编码
            message.IsBodyHtml = true;   //是否HTML格式
            // sfile defaults to empty, which means no attachment; a null sfile throws at Trim.
            if (!string.IsNullOrEmpty(sfile.Trim()))
            {
                message.Attachments.Add(new Attachment(sfile));
            }
            smtp.DeliveryMethod = SmtpDeliveryMethod.Network;//使用邮件发出      
            smtp.EnableSsl = true;//使用SSl加密模式
            try
            {
                smtp.UseDefaultCredentials = false;//这个一定要设为false,否则会把缺省值"System.Net.CredentialCache.DefaultCredentials"赋给服务器验证信息.
                var credentials = new System.Net.NetworkCredential(from, pwd);
                smtp.Credentials = credentials;//身份验证
                smtp.Send(message);// 发信
                return true;
            }
            catch (SmtpException)
            {
                // Only SmtpException maps to false. Other failures during sending propagate,
                // though the finally block still disposes the message and the client.
                return false;
            }
            finally
            {
                message.Dispose();//同时释放附件，文件不再被占用
                smtp.Dispose();
            }
        }

    }
}
