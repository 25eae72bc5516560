/*
 * Converts enum-style names between CamelCase and snake_case for MsgPackSerializer, plus regex
 * replace shortcuts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Galvezo.Network.MsgPack {
  public static class StringExtension {
    static Func<string, string> brp;

    /// <summary>
    /// Upper-cases the first letter and lower-cases the rest, e.g. "BAR" to "Bar"; length 0 or 1 is
    /// just upper-cased.
    /// </summary>
    public static string Capitalize(this string source) {
      return source.Length > 1
        ? Char.ToUpper(source[0]) + source.Substring(1, source.Length - 1).ToLower()
        : source.ToUpper();
    }

    public static string Gsub(this string source, Regex r, string replacement) {
      return r.Replace(source, replacement);
    }

    public static string Gsub(this string source, Regex r, MatchEvaluator m) {
      return r.Replace(source, m);
    }

    public static string Gsub(this string source, string pattern, string replacement) {
      return source.Gsub(new Regex(pattern), replacement);
    }

    public static string Gsub(this string source, string pattern, MatchEvaluator m) {
      return source.Gsub(new Regex(pattern), m);
    }

    public static string ReplaceSeparatorToUnderscore(this string source) {
      return source.Gsub(@"[ 　-]", @"_");
    }

    static string DivideIntoWords(this string source, string separator = " ") {
      // Puts the separator between a non-capital word character and a following capital, e.g.
      // "fooBar" to "foo Bar".
      return source.Gsub(@"([\w-[A-Z]])([A-Z])", string.Format("$1{0}$2", separator));
    }

    static string Combine(this IEnumerable<string> source, string separator = "") {
      return string.Join(separator, source.ToArray());
    }

    /// <summary>
    /// Splits on separators, underscores and case changes, then capitalizes each part, e.g.
    /// "item_2" to "Item2".
    /// </summary>
    public static string Camelize(this string source) {
      return
        string.Join(string.Empty,
        source.DivideIntoWords()
        .Split(" 　-_".ToCharArray())
        .Select(Capitalize).ToArray());
    }

    public static string ToSnakeCaseFromCamelCase(this string source) {
      // Adds an underscore before each capitalized word or digit run except at the start, then
      // lower-cases, e.g. "Item2" to "item_2".
      return Regex.Replace(source, @"(?<=.)(([A-Z][a-z]*)|[0-9]+)", @"_$1")
        .ToLower();
    }
  }
}
