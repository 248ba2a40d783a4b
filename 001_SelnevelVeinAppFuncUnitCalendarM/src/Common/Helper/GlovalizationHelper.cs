/*
 * Replaces every marker of the form @Key@ in a string with the string a ResourceManager returns
 * for Key. ApplyGlossaries finds the markers with a precompiled regular expression. It resolves
 * each distinct key once through GetResourceValue, then substitutes every occurrence of each
 * marker. With no ResourceManager the text comes back unchanged, even when it is null. With a
 * ResourceManager, null text makes Regex.Matches throw ArgumentNullException. GetString(name)
 * without a culture uses the current UI culture.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Resources;
using System.Text.RegularExpressions;


namespace Selnevel.VeinApp.FuncUnit.Calendar.Main.Common.Helper
{
    /// <summary>
    /// 文字列の国際化に関する処理を行うヘルパークラスです。<br/>
    /// </summary>
    public static class GlovalizationHelper
    {
        #region private変数
        /// <summary>
        /// リソース参照時に使用するデリミタです。
        /// </summary>
        private const string DELIMITER = "@";

        /// <summary>
        /// リソース参照用の正規表現パターンです。
        /// </summary>
        private static string pattern = string.Format(CultureInfo.InvariantCulture, @"{0}[a-zA-Z0-9_]*{0}", DELIMITER);

        /// <summary>
        /// リソース参照時に使用する正規表現です。
        /// </summary>
        private static Regex regex = new Regex(pattern, RegexOptions.Compiled);
        #endregion private変数


        #region ApplyGlossaries
        /// <summary>
        /// <para>文字列内のマクロを翻訳します。<br/></para>
        /// </summary>
        /// <param name="resourceManager">翻訳時に使用するリソースマネージャー。</param>
        /// <param name="text">翻訳したいテキスト。</param>
        /// <returns>翻訳後のテキストです。</returns>
        public static string ApplyGlossaries(ResourceManager resourceManager, string text)
        {
            // 処理結果を格納する変数
            string result = text;

            // リソースファイルが指定されていた場合は処理を行う
            if (resourceManager != null)
            {
                // 文字列内から参照箇所を抽出する
                MatchCollection matches = regex.Matches(text);

                // どうも条件分岐いれないと空配列エラーが発生したので。
                if (matches.Count > 0)
                {
                    // マッチングした結果を格納するディクショナリー
                    Dictionary<string, string> matchList =
                        new Dictionary<string, string>(matches.Count);

                    // 文字列内から取得したマッチ結果分ループ
                    // キーに対して、文字列を持たせます
                    foreach (Match match in matches)
                    {
                        // マッチング文字列から前後のデリミタを除去したキー情報を作成
                        string key = match.Value.Replace(DELIMITER, "");

                        // ディクショナリーに追加されていないキーの場合、追加する
                        if (!matchList.ContainsKey(key))
                        {
                            // Each distinct key is looked up only once. For "@Title@ and @Title@"
                            // the dictionary holds one entry, and the later Replace swaps both
                            // markers.
                            string value = GetResourceValue(resourceManager, key);
                            // If the ResourceManager has no entry for the key, GetString returns
                            // null and that null is stored. String.Replace with a null replacement
                            // then deletes the marker, so "Hi @Missing@!" becomes "Hi !".
                            matchList.Add(key, value);
                        }
                    }

                    // ディクショナリー内のマッチキー分処理を行う
                    foreach (KeyValuePair<string, string> kvp in matchList)
                    {
                        // キー文字列をリプレイス対象文字列に形成する
                        string keyText = string.Format(CultureInfo.InvariantCulture, @"{0}{1}{0}", DELIMITER, kvp.Key);
                        // リプレイス対象文字列に対して、翻訳語句で置換する
                        result = result.Replace(keyText, kvp.Value);
                    }
                }
            }

            //　結果を返す
            return result;
        }
        #endregion ApplyGlossaries


        #region Noと文字列から、対応する言語の文字列を解決するメソッド
        /// <summary>
        /// <para>Noと文字列から、現在の言語に対応する文字列を解決します。</para>
        /// </summary>
        /// <param name="resourceManager">翻訳時に使用するリソースマネージャー。</param>
        /// <param name="name">翻訳したいキー名。</param>
        /// <returns>翻訳語句です。</returns>
        private static string GetResourceValue(ResourceManager resourceManager, string name)
        {
            // 取得文字列を格納する変数
            string result = resourceManager.GetString(name);

            // 結果を返す
            return result;
        }
        #endregion Noと文字列から、対応する言語の文字列を解決するメソッド
    }
}
