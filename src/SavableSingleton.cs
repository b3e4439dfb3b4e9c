/*
 * Generic base class that gives a type one lazily loaded instance backed by a JSON file. The first
 * read of Instance registers LitJson converters, makes sure the save folder and file exist, and
 * then deserializes the file, or builds a fresh T if the file is empty. Save writes the instance
 * back to the same file.
 */
using System;
using System.IO;
using UnityEngine;
using LitJson;

/// <summary>
/// The self-referencing constraint lets Instance return the derived type and construct it with new
/// T().
/// </summary>
public abstract class SavableSingleton<T> where T : SavableSingleton<T>, new()
{
    private static T instance = null;

    // 保存先のパス
	private static string storagePath = Application.dataPath + "/SaveData/";
    // 保存ファイル名
	private static string fileName = "save00.dat";

    protected SavableSingleton() { }

    public static T Instance
    {
        get
        {
            // Loading happens once; later reads return the cached object.
            if (SavableSingleton<T>.instance == null)
            {


                // LitJSONに変換用ハンドラを登録
                // 詳しくはLitJsonのレファレンス参照
                JsonMapper.RegisterExporter<float>(
                    delegate(float obj, JsonWriter writer)
                    {
                        // LitJson's writer has no float overload, so floats are written as double.
                        writer.Write(Convert.ToDouble(obj));
                    });
                // decimalは文字列に変換して保存する
                JsonMapper.RegisterExporter<decimal>(
                    delegate(decimal obj, JsonWriter writer)
                    {
                        // Decimals are stored as strings and read back by the string-to-decimal
                        // importer below.
                        writer.Write(Convert.ToString(obj));
                    });

                // インポートハンドラを登録
                JsonMapper.RegisterImporter<double, float>((double input) =>
                {
                    // Numbers read as double are narrowed back to float, which pairs with the
                    // float exporter above.
                    return Convert.ToSingle(input);
                });
                // Lets integers read from the file fill long fields.
                JsonMapper.RegisterImporter<int, long>((int input) =>
                {
                    return Convert.ToInt64(input);
                });
                JsonMapper.RegisterImporter<string, decimal>((string input) =>
                {
                    return Convert.ToDecimal(input);
                });



                // ディレクトリが無ければ作成する
                if (!Directory.Exists(storagePath))
                    Directory.CreateDirectory(storagePath);

                // The converters are registered before this read, so the first deserialization
                // already uses them.
                string filePath = storagePath + fileName;

                // ファイルが無ければ作成する
                if (!File.Exists(filePath))
                    File.WriteAllText(filePath, string.Empty, System.Text.Encoding.UTF8);

                // ファイルの読み込み
                string str = File.ReadAllText(filePath, System.Text.Encoding.UTF8);

                // セーブ中のデータがあればデータを復元させる
                if (str.Length > 0)
                    SavableSingleton<T>.instance = JsonMapper.ToObject<T>(str);
                else
                    SavableSingleton<T>.instance = new T();

            }

            return SavableSingleton<T>.instance;
        }
    }


    public void Save ()
    {
        // ディレクトリが無ければ作成する
        if (!Directory.Exists(storagePath))
            Directory.CreateDirectory(storagePath);

        string filePath = storagePath + fileName;

        // Jsonに変換して保存
        File.WriteAllText(filePath, JsonMapper.ToJson(this), System.Text.Encoding.UTF8);
    }
}
