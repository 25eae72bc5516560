/*
 * Runs one group of skit commands as a single timed batch. The constructor queues each pair of
 * start offset and command in the given order. Run executes a CompositeStart, then on every frame
 * dequeues and executes each command whose offset has elapsed since Run was called, and calls
 * onCompleted once the queue is empty. Every dequeued command moves into executedList, so the
 * queue and that list together always hold the whole group, which Cancel and the query methods
 * read.
 */
namespace Galvezo.Skit
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using UnityEngine;
	using Galvezo.Skit.Component;
	using UniRx;

	/// <summary>
	/// 改善後のspel上で複数のキャラクターを同時に行う為の処理管理クラス.
	/// </summary>
	public class CompositeCommand
	{
		/// <summary> 複合のコマンドが実行開始された時間 </summary>
		private float startedAt;
		/// <summary> コマンドの実行がまだのキュー </summary>
		private Queue<KeyValuePair<float, AbstractCommand>> commandQueue;
		/// <summary> 実行済みのコマンドリスト </summary>
		private List<AbstractCommand> executedList;
		/// <summary> ラベル文字列 </summary>
		public readonly string labelName;

		/// <summary> コマンドリストで初期化 </summary>
		public CompositeCommand(List<KeyValuePair<float, AbstractCommand>> commands)
		{
			// 登録
			commandQueue = new Queue<KeyValuePair<float, AbstractCommand>>();
			foreach (var command in commands)
			{
				commandQueue.Enqueue(command);

				// ラベルの処理
				if (command.Value is Label)
				{
					var l = command.Value as Label;
					// When several Label commands are present, the last one sets labelName; with
					// none it stays null.
					labelName = l.Value;
				}
			}

			executedList = new List<AbstractCommand>(commandQueue.Count);
		}

		/// <summary> Coroutineで実行 </summary>
		public void Run(bool isSkipping, Action onCompleted = null)
		{
			if (isSkipping)
			{
				// Skipped commands are drained before the clock starts, and offsets are not
				// rebased, so a command at offset 3 after the SkipStop still waits 3 seconds after
				// Run.
				SkipToSkipStop();
			}

			startedAt = Time.time;
			var composeStart = new CompositeStart();
			composeStart.Execute();
			Observable
				.EveryUpdate()
				.TakeWhile(_ => commandQueue.Count > 0)
				.Subscribe(
					_ =>
					{
						// Offsets must not decrease, because the loop stops at the first command
						// not yet due. With offsets 0, 0.5 and 1.2, a frame 0.6 seconds after Run
						// executes the first two and leaves the third.
						while (commandQueue.Peek().Key + startedAt <= Time.time)
						{
							var command = commandQueue.Dequeue();
							executedList.Add(command.Value);
							command.Value.Execute();

							// Leaves the loop before Peek is called on an empty queue.
							if (commandQueue.Count < 1)
							{
								break;
							}
						}
					},
					() =>
					{
						if (onCompleted != null)
						{
							onCompleted();
						}
					});
		}

		/// <summary> スキップ時(<see cref="SkipStop"/>まで飛ばす） </summary>
		private void SkipToSkipStop()
		{
			while (commandQueue.Count > 0)
			{
				// 終端
				if (commandQueue.Peek().Value is SkipStop)
				{
					// The SkipStop stays queued, so Run executes it at its normal offset.
					break;
				}

				var command = commandQueue.Dequeue().Value;
				executedList.Add(command);

				// Listed types are marked complete without executing; every other skipped command
				// is executed and cancelled at once.
				if (CheckWhetherToIgnoreExecutionOnSkip(command))
				{
					command.Complete();
					continue;
				}

				command.Execute();
				command.Cancel();
			}
		}

		/// <summary> スキップ時に<see cref="AbstractCommand.Execute"/>を省略するか <para>(スキップしても終了の案内が来なかったり、エラーになるやつ用の対策)</para> </summary>
		private bool CheckWhetherToIgnoreExecutionOnSkip(AbstractCommand command)
		{
			Type[] types =
			{
				typeof(PlayMovie),
				typeof(EnterName),
				typeof(PlaySe),
				typeof(PlayVoice),
				typeof(PlaySound),
			};
			// Only the exact runtime type matches, so subclasses of these types still execute.
			return types.Any(i => i == command.GetType());
		}

		/// <summary> 外的要因による中止用の処理 </summary>
		public void Cancel()
		{
			// 実行済みは実行中断
			foreach (var command in executedList)
			{
				command.Cancel();
			}

			if (commandQueue == null)
			{
				return;
			}

			// 実行待ちのものはExecute⇒Cancel
			while (commandQueue.Count > 0)
			{
				// Pending commands are executed and then cancelled rather than dropped, and they
				// join executedList.
				var command = commandQueue.Dequeue().Value;
				executedList.Add(command);
				command.Execute();
				command.Cancel();
			}
		}

		/// <summary> 引数のコマンドたちがこのコマンド内のコマンド郡の一部であるかを判定する </summary>
		public bool AreShared(params AbstractCommand[] commands)
		{
			// A command counts if it is still queued or already executed; an empty argument list
			// returns true.
			var commandList = commandQueue.Select(v => v.Value).Concat(executedList).ToList();
			foreach (var command in commands)
			{
				if (!commandList.Contains(command))
				{
					return false;
				}
			}
			return true;
		}

		/// <summary> <see cref="SkipStop"/>が含まれているかどうか </summary>
		public bool HasSkipStop()
		{
			return GetAbstractCommandList().Any(x => x is SkipStop);
		}

		/// <summary> <see cref="PopChoice"/>が含まれているかどうか </summary>
		public bool HasChoice()
		{
			return GetAbstractCommandList().Any(x => x is PopChoice);
		}

		/// <summary> <see cref="SyncMerge"/>が含まれているかどうか </summary>
		public bool HasSyncMerge()
		{
			return GetAbstractCommandList().Any(x => x is SyncMerge);
		}

		/// <summary> <see cref="MergePoint"/>が含まれているかどうか </summary>
		public bool HasMergePoint()
		{
			return GetAbstractCommandList().Any(x => x is MergePoint);
		}

		/// <summary> 未実行の<see cref="PopText"/>が含まれているかどうか </summary>
		public bool ExistUnplayedText()
		{
			// Only the pending queue is checked, so text that has already executed is not counted.
			return commandQueue.Any(x => x.Value is PopText);
		}

		public List<AbstractCommand> GetAbstractCommandList()
		{
			// Executed commands come first in execution order, followed by pending ones in queue
			// order.
			return executedList.Concat(commandQueue.Select(v => v.Value)).ToList();
		}
	}
}
