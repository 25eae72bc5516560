/*
 * Splits a flat skit command list into CompositeCommand groups, each ending at a delimiter
 * command, with start offsets summed from each command's Delay.
 */
namespace Galvezo.Skit
{
	using System.Collections.Generic;
	using Galvezo.Skit.Component;

	public static class SkitCommandComposer
	{
		/// <summary> スキットコマンドリストをCompositeに変換する </summary>
		/// <param name="commands">スキットコマンドリスト</param>
		public static List<CompositeCommand> ComposeCommands(List<AbstractCommand> commands)
		{
			var result = new List<CompositeCommand>();

			if (commands == null)
			{
				return result;
			}

			for (int i = 0; i < commands.Count;)
			{
				var index = i;
				var time = 0.0f;
				var commandList = new List<KeyValuePair<float, AbstractCommand>>();
				while (index < commands.Count)
				{
					var command = commands[index++];
					// The offset restarts at zero for each group; delays 0.5 and 1.0 followed by a
					// delimiter with delay 0 give offsets 0.5, 1.5 and 1.5.
					time += command.Delay;
					commandList.Add(new KeyValuePair<float, AbstractCommand>(time, command));
					if (command.IsDelimiter())
					{
						break;
					}
				}

				// 末尾に区切り文字(WaitTime)がない場合
				if (index == commands.Count && !commands[index - 1].IsDelimiter())
				{
					// A final group with no delimiter gets a WaitTime with argument 0 at its last
					// offset.
					var waitCommand = new WaitTime(new List<string>
					{
						0.ToString()
					});
					commandList.Add(new KeyValuePair<float, AbstractCommand>(time, waitCommand));
				}

				// CommandList取得
				var composite = new CompositeCommand(commandList);
				result.Add(composite);

				i = index;
			}

			return result;
		}
	}
}
