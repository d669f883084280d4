/*
 * Manages one process-wide TripleDES key and IV and uses them to turn strings into lowercase hex
 * ciphertext and back. DESSetting exposes the static key, IV and version through instance
 * properties. That lets XmlSerializer write the current key to the configured XML file and, when
 * reading, set the statics through those properties. KeyImport or KeyCreate must run before Encode
 * or Decode, which otherwise return an empty string. Errors are shown in message boxes and
 * reported as false or an empty string rather than thrown.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using System.Xml.Serialization;
using SysKobo.Stdlib;
using System.Text.RegularExpressions;

namespace CryptographyConversion
{
    /// <summary>
    /// 暗号キー情報
    /// </summary>
    public class DESSetting
    {
        /// <summary>
        /// These fields are static, so every DESSetting instance and every Encode or Decode call
        /// share one key. XmlSerializer skips static fields and writes only the properties below.
        /// </summary>
        public static byte[] _DesKey;
        public static byte[] _DesIV;
        public static string _Ver;
        /// <summary>
        /// Instance properties that read and write the static fields. Setting Key1 on any instance,
        /// including one the serializer creates, replaces the key for the whole process.
        /// </summary>
        public byte[] Key1
        {
            get { return _DesKey; }
            set { _DesKey = value; }
        }
        public byte[] Key2
        {
            get { return _DesIV; }
            set { _DesIV = value; }
        }
        public string Ver
        {
            get { return _Ver; }
            set { _Ver = value; }
        }
    }
    public class DES
    {
        /// <summary>
        /// キー作成
        /// </summary>
        /// <param name="bExport"></param>
        /// <returns></returns>
        public static bool KeyCreate(bool bExport)
        {
            byte[] oldKey = DESSetting._DesKey, oldIV = DESSetting._DesIV;
            string oldVer = DESSetting._Ver;
            try
            {
                // A new provider generates a random key and IV when they are first read, by
                // default 24 and 8 bytes long.
                var wDes = new TripleDESCryptoServiceProvider();
                // The initializer's assignments store the new key and IV in the static fields at
                // once, so they are in use before any export.
                DESSetting objDesSetting = new DESSetting()
                {
                    Key1 = wDes.Key,
                    Key2 = wDes.IV
                };
                objDesSetting.Ver = "Version:" + System.DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss");
                // A key that could not be saved is not kept: the previous key stays in use.
                if (bExport && !KeyExport())
                {
                    DESSetting._DesKey = oldKey; DESSetting._DesIV = oldIV; DESSetting._Ver = oldVer;
                    return false;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, ex.Source, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return false;
            }
            return true;
        }
        /// <summary>
        /// キーのエクスポート
        /// </summary>
        /// <returns></returns>
        public static bool KeyExport()
        {
            try
            {
                // The target path comes from the cryptography/config ini entry, falling back to
                // Contents\sql.xml under the application folder.
                string defaultIniFile = Tool.GetAppPath() + "\\Contents\\sql.xml";
                SysKobo.Stdlib.IniFileHandler ifh = new SysKobo.Stdlib.IniFileHandler();
                string sqlIni = ifh.GetIniString("cryptography", "config", defaultIniFile);
                var wSerializer = new XmlSerializer(typeof(DESSetting));
                // FileMode.Create overwrites an existing file.
                using (var wStream = new FileStream(sqlIni, FileMode.Create))
                {
                    // A fresh instance is enough, because its properties read the current static
                    // key, IV and version.
                    wSerializer.Serialize(wStream, new DESSetting()); // オブジェクトをシリアライズ
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, ex.Source, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return false;
            }
            return true;
        }
        /// <summary>
        /// キーインポート
        /// </summary>
        /// <returns></returns>
        public static bool KeyImport()
        {
            try
            {
                string defaultIniFile = Tool.GetAppPath() + "\\Contents\\sql.xml";
                SysKobo.Stdlib.IniFileHandler ifh = new SysKobo.Stdlib.IniFileHandler();
                string sqlIni = ifh.GetIniString("cryptography", "config", defaultIniFile);
                var wSerializer = new XmlSerializer(typeof(DESSetting));
                // FileMode.Open fails when the file is missing; that shows a message box and
                // returns false.
                using (var wStream = new FileStream(sqlIni, FileMode.Open))
                {
                    // The returned object is discarded, because deserializing calls the property
                    // setters, which load the key, IV and version into the static fields. An
                    // element missing from the file leaves its field as it was.
                    wSerializer.Deserialize(wStream);
                }
            }
            catch (Exception ex)
            {

                MessageBox.Show(ex.Message, ex.Source, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return false;
            }
            return true;
        }

        /// <summary>
        /// 16進数として認識できない文字は0x00として扱う
        /// </summary>
        /// <param name="byteString"></param>
        /// <returns></returns>
        private static byte[] HexStringToBytes(string byteString)
        {
            int length = byteString.Length;
            // An odd-length string gets a leading zero, so "abc" is read as "0abc" and gives 0x0a,
            // 0xbc.
            if (length % 2 == 1)
            {
                byteString = "0" + byteString;
                length++;
            }

            var byteList = new List<byte>();
            for (var loop = 0; loop < length - 1; loop += 2)
            {
                var s = byteString.Substring(loop, 2);
                // Each pair must be two hex digits. A pair such as "zz" becomes 0x00 instead of
                // failing, so "zz12" gives 0x00, 0x12.
                if (Regex.IsMatch(s, "^[0-9a-fA-F]{2}$"))
                {
                    byteList.Add(Convert.ToByte(s, 16));
                }
                else
                {
                    // 16進数として認識できない文字は0x00に
                    byteList.Add(Convert.ToByte("00", 16));
                }
            }
            return byteList.ToArray();
        }
        /// <summary>
        /// 暗号化 
        /// </summary>
        /// <param name="strDecode"></param>
        /// <returns></returns>
        public static string Encode(string strDecode)
        {
            try
            {
                // Without a loaded key nothing is encrypted, and the result is empty, the same as
                // after a failure.
                if (DESSetting._DesKey == null || DESSetting._DesIV == null)
                {
                    return String.Empty;
                }

                // Text is encrypted as UTF-16 little-endian bytes, two per character, and Decode
                // must use the same encoding.
                byte[] bytValue = System.Text.Encoding.Unicode.GetBytes(strDecode);
                var objDataEncryption = new TripleDESCryptoServiceProvider();
                var msEncoding = new System.IO.MemoryStream();
                var csEncoding = new CryptoStream(msEncoding, objDataEncryption.CreateEncryptor(DESSetting._DesKey, DESSetting._DesIV), CryptoStreamMode.Write);
                csEncoding.Write(bytValue, 0, bytValue.Length);
                // Closing the crypto stream writes the final padded block, so it must come before
                // ToArray. A 3-character string gives 6 bytes, padded to one 8-byte block, which
                // becomes 16 hex characters.
                csEncoding.Close();
                byte[] byt = msEncoding.ToArray();
                msEncoding.Close();
                // BitConverter gives pairs such as "A1-0F"; lowering the case and removing the
                // dashes turns that into "a10f".
                return BitConverter.ToString(byt).ToLower().Replace("-", String.Empty);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, ex.Source, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }

            return String.Empty;
        }
        /// <summary>
        /// 暗号デコード
        /// </summary>
        /// <param name="strEncode"></param>
        /// <returns></returns>
        public static string Decode(string strEncode)
        {
            try
            {
                if (DESSetting._DesKey == null || DESSetting._DesIV == null)
                {
                    return String.Empty;
                }
                // Hex digits of either case are accepted, so the output of Encode converts back to
                // the same bytes.
                var byteEncode = HexStringToBytes(strEncode);
                var objDataDecryption = new TripleDESCryptoServiceProvider();
                var msDecode = new System.IO.MemoryStream();
                var csDecode = new CryptoStream(msDecode, objDataDecryption.CreateDecryptor(DESSetting._DesKey, DESSetting._DesIV), CryptoStreamMode.Write);
                csDecode.Write(byteEncode, 0, byteEncode.Length);
                // Closing finishes the last block and strips the padding. A wrong key or damaged
                // input throws here and ends in the message box with an empty result.
                csDecode.Close();
                byte[] byt = msDecode.ToArray();
                msDecode.Close();
                return System.Text.Encoding.Unicode.GetString(byt);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, ex.Source, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }

            return String.Empty;
        }
    }
}
