/*
 * Serializes a condition-based trigger: expressions from two lists are merged into one condition
 * list and exported with the chosen operator inside the common role data. Two listeners hold the
 * roles to fire for the true and false outcomes. BoxingTransitions emits one transition per
 * listener, named by the role id plus a fixed suffix, and drops any that box to null or empty.
 * Export throws when no expression has a target object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Galvezo.StageEditor.MapObject.Model;
using SolteRex.Action;
using UnityEngine;

namespace Galvezo.StageEditor.MapObject.Controller
{
	public class ConditionTrigger : TriggerRoleBase
	{

		private const string trueEventName = "/condition-trigger-with-true";
		private const string falseEventName = "/condition-trigger-with-false";

		[SerializeField]
		public ConditionTriggerOperator operatorType;

		[SerializeField]
		public EventListener trueListener = new EventListener();

		[SerializeField]
		public EventListener falseListener = new EventListener();

		[SerializeField]
		public List<ActiveObjectConditionTriggerExpression> activeObjectExpressionList = new List<ActiveObjectConditionTriggerExpression>();

		[SerializeField]
		public List<InactiveObjectConditionTriggerExpression> inactiveObjectExpressionList = new List<InactiveObjectConditionTriggerExpression>();

		public List<IConditionTriggerExpression> ExpressionList
		{
			get
			{
				List<IConditionTriggerExpression> result = new List<IConditionTriggerExpression>();
				// Entries without a target object are skipped, and repeats are removed by Distinct
				// using the expression type's equality.
				result.AddRange(activeObjectExpressionList.Where(x => x.targetObject != null).Distinct().Cast<IConditionTriggerExpression>());
				result.AddRange(inactiveObjectExpressionList.Where(x => x.targetObject != null).Distinct().Cast<IConditionTriggerExpression>());
				return result;
			}
		}

		/// <summary>
		/// The true listener's roles come first, then the false listener's; a role wired to both
		/// appears twice.
		/// </summary>
		public List<RoleBase> TriggerList
		{
			get
			{
				List<RoleBase> allTargets = new List<RoleBase>();
				allTargets.AddRange(trueListener.triggerList);
				allTargets.AddRange(falseListener.triggerList);
				return allTargets;
			}
		}


		public override object Boxing()
		{
			var expressions = ExpressionList;

			// The check runs after filtering, so a list whose entries all have null targets still
			// counts as empty and throws.
			if (expressions.Count == 0)
			{
				throw new System.ArgumentException(string.Format("{0}:条件発動オブジェクトに条件設定が1つも設定されていません。", gameObject.name));
			}

			Dictionary<string, object> parameterDic = new Dictionary<string, object>();
			parameterDic["conditionList"] = new ConditionTriggerExpressionList(expressions).Boxing();
			parameterDic["operatorType"] = this.operatorType;

			var dic = BaseData(GetId(), SolteRex.Action.MapRoleType.ConditionTrigger);
			dic["parameter"] = parameterDic;

			return dic;
		}


		public override List<object> BoxingTransitions()
		{
			List<object> transitions = new List<object>
			{
				trueListener.Boxing(GetId() + trueEventName),
				falseListener.Boxing(GetId() + falseEventName)
			};

			// Only non-empty dictionaries survive, so a listener that boxes to null, a
			// non-dictionary or an empty dictionary yields no transition; the result can be an
			// empty list.
			return transitions
			   .Select(obj => obj as Dictionary<string, object>) // キャスト
			   .Where(dict => dict != null && dict.Any()) // null や空のものを除外
			   .Select(dict => (object)dict) // 戻すために object にキャスト
			   .ToList();
		}

		public override List<RoleBase> GetTriggerList()
		{
			return TriggerList;
		}
	}
}
