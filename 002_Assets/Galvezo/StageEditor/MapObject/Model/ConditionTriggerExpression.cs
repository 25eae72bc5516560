/*
 * Conditions that test whether a target object is present or absent, collected in a list that
 * boxes each of them. Both concrete types write a condition type and the target's id. The list
 * class copies the expressions it is given, in order, and its Boxing maps each one through that
 * expression's own Boxing.
 */
namespace Galvezo.StageEditor.MapObject.Model
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;
    using SolteRex.Action;

    /// <summary>
    /// 条件式のトリガー有効化条件
    /// </summary>
    public interface IConditionTriggerExpression
    {
        /// <summary>
        /// Boxing処理
        /// </summary>
        object Boxing();
    }

    /// <summary>
    /// オブジェクトが存在している
    /// </summary>
    [Serializable]
    public sealed class ActiveObjectConditionTriggerExpression : IConditionTriggerExpression
    {
        /// <summary>
        /// 対象となるオブジェクトのTrigger
        /// </summary>
        [SerializeField]
        public RoleBase targetObject;

        /// <summary>
        /// Boxing処理
        /// </summary>
        public object Boxing()
        {
            var param = new Dictionary<string, object>();
            // The enum value itself is stored, not its name string.
            param["conditionType"] = ConditionTriggerExpressionType.active;
            // The target is written by id only, so the reader resolves it against the other boxed
            // roles.
            param["targetObjectId"] = this.targetObject.GetId();

            return param;
        }
    }

    /// <summary>
    /// オブジェクトが存在していない
    /// </summary>
    [Serializable]
    public sealed class InactiveObjectConditionTriggerExpression : IConditionTriggerExpression
    {
        /// <summary>
        /// 対象となるオブジェクトのTrigger
        /// </summary>
        [SerializeField]
        public RoleBase targetObject;

        /// <summary>
        /// Boxing処理
        /// </summary>
        public object Boxing()
        {
            var param = new Dictionary<string, object>();
            // Same shape as the active condition; only the condition type differs.
            param["conditionType"] = ConditionTriggerExpressionType.inactive;
            param["targetObjectId"] = this.targetObject.GetId();

            return param;
        }
    }

    /// <summary>
    /// 条件リスト
    /// </summary>
    [Serializable]
    public class ConditionTriggerExpressionList
    {
        /// <summary>
        /// 条件オブジェクトのリスト
        /// </summary>
        private List<IConditionTriggerExpression> expressionList = new List<IConditionTriggerExpression>();

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ConditionTriggerExpressionList(List<IConditionTriggerExpression> list)
        {
            // Copies the references one by one into the owned list, so later changes to the
            // caller's list do not affect it, though the expressions themselves are shared.
            var count = list.Count;
            for (var i = 0; i < count; i++)
            {
                var expression = list[i];
                this.expressionList.Add(expression);
            }
        }

        /// <summary>
        /// オブジェクトをリスト形式で返す
        /// </summary>
        public object Boxing()
        {
            // Returns a new list holding one boxed dictionary per expression, in insertion order;
            // an empty list gives an empty list.
            return this.expressionList.Select(x => x.Boxing()).ToList();
        }
    }
}
