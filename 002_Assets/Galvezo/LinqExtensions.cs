/*
 * Picks, from a sequence, the earliest element whose selected value equals the maximum or minimum;
 * e.g. for values 3, 7, 7, 2, FirstMax returns the element at position 1. The predicate recomputes
 * Max or Min over the whole source for each element it tests. The source is therefore enumerated
 * repeatedly and must yield the same items each time. On an empty source the predicate never runs,
 * so First throws and the OrDefault forms return default.
 */
namespace Galvezo
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;

    public static class LinqExtensions
    {
        /// <summary>
        /// 最大値を持つ要素のうち、最も古い要素を取得する
        /// </summary>
        public static TSource FirstMax<TSource, TResult>(this IEnumerable<TSource> source, Func<TSource, TResult> selector)
        => source.First(x => (selector(x).Equals(source.Max(selector))));

        /// <summary>
        /// 最小値を持つ要素のうち、最も古い要素を取得する
        /// </summary>
        public static TSource FirstMin<TSource, TResult>(this IEnumerable<TSource> source, Func<TSource, TResult> selector)
        => source.First(x => (selector(x).Equals(source.Min(selector))));
        
        /// <summary>
        /// 最大値を持つ要素のうち、最も古い要素を取得する。該当がない場合、デフォルト値を返す。
        /// </summary>
        public static TSource FirstMaxOrDefault<TSource, TResult>(this IEnumerable<TSource> source, Func<TSource, TResult> selector)
        => source.FirstOrDefault(x => (
            selector(x).Equals(source.Max(selector))
        ));

        /// <summary>
        /// 最小値を持つ要素のうち、最も古い要素を取得する。該当がない場合、デフォルト値を返す。
        /// </summary>
        public static TSource FirstMinOrDefault<TSource, TResult>(this IEnumerable<TSource> source, Func<TSource, TResult> selector)
        => source.FirstOrDefault(x => (
            selector(x).Equals(source.Min(selector))
        ));
    }
}
