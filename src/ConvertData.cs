/*
 * Reads a whole file as UTF-8 text and writes it to the Unity log when the component is enabled.
 * LoadFile does the same read but passes the string to a callback. The two Check methods rebuild
 * such text into rows separated by carriage returns and columns separated by tabs, dropping other
 * control characters. Each then logs the result and copies it to the system clipboard.
 */
using System;
using System.IO;
using System.Text;
using UnityEngine;

public class ConvertData : MonoBehaviour
{
    private const string colSplit = "\t";
    private const string newLine = "\n\r";

    // Start is called before the first frame update
    void Start()
    {
    }

    private void OnEnable()
    {
        LogFileContent(@"D:\Workspace\Unpack\wangba_protobufdata\HallDecoratCfgs.bytes");
    }

    void LoadFile(string path, Action<string> check)
    {
        FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read);
        Byte[] data = new Byte[fs.Length];
        fs.Seek(0, SeekOrigin.Begin);
        fs.Read(data, 0, (int) fs.Length);
        fs.Close();
        string str = Encoding.UTF8.GetString(data);
        if (check != null)
        {
            check?.Invoke(str);
        }
    }


    void CheckLangStr(string str)
    {
        char[] chars = str.ToCharArray();
        StringBuilder builder = new StringBuilder();
        for (int i = 0; i < chars.Length; i++)
        {
            char temp = chars[i];
            int charInt = temp;
            // Among control codes, 18 becomes a column tab and a newline becomes a row '\r'.
            // Either is skipped if the builder is empty or already ends with that separator. Every
            // other code up to 31 is dropped.
            if (charInt <= 31)
            {
                if (charInt == 18)
                {
                    if (builder.Length > 0 && builder[builder.Length - 1] != '\t')
                        builder.Append("\t");
                }

                if (temp == '\n')
                {
                    if (builder.Length > 0 && builder[builder.Length - 1] != '\r')
                        builder.Append("\r");
                }
            }
            else if (builder.Length <= 0 || builder[builder.Length - 1] == '\r' || charInt >= 48)
            {
                builder.Append(temp);
            }
        }

        Debug.Log(builder);
        GUIUtility.systemCopyBuffer = builder.ToString();
    }

    void CheckDecoratStr(string str)
    {
        char[] chars = str.ToCharArray();
        StringBuilder builder = new StringBuilder();
        for (int i = 0; i < chars.Length; i++)
        {
            char temp = chars[i];
            int charInt = temp;
            // Each listed code adds a tab with no duplicate check, so two in a row produce an
            // empty column. Code 127 is tested here, before the > 31 branch.
            if (charInt == 127 || charInt == 18 || charInt == 26 || charInt == 14 || charInt == 3 || charInt == 5 ||
                charInt == 24 || charInt == 31)
            {
                builder.Append("\t");
            }
            else if (charInt > 31)
            {
                // Code 63 is turned into a row break instead of being kept.
                if (charInt == 63)
                {
                    builder.Append("\r");
                }
                else if (builder.Length <= 0 || builder[builder.Length - 1] == '\r' || charInt >= 48)
                {
                    builder.Append(temp);
                }
            }
        }

        Debug.Log(builder);
        GUIUtility.systemCopyBuffer = builder.ToString();
    }

    private void LogFileContent(string path)
    {
        FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read);
        Byte[] data = new Byte[fs.Length];
        fs.Seek(0, SeekOrigin.Begin);
        fs.Read(data, 0, (int) fs.Length);
        fs.Close();
        Debug.Log(Encoding.UTF8.GetString(data));
    }
}
