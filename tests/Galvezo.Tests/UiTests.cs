using Galvezo.Host;
using Galvezo.UI;
using Galvezo.UI.Dialog;
using SolteRex;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;

namespace Galvezo.Tests
{
	public class UiTests
	{
		/// <summary>
		/// Id and message pairs as JSON; the format entry has {0} and {1} slots, and SyncName finds
		/// the name entry from its chara_1 suffix.
		/// </summary>
		const string Messages = "[{\"id\":\"Msg_Test_Question\",\"message\":\"Go on?\"},{\"id\":\"Msg_Test_Format\",\"message\":\"{0} of {1}\"},{\"id\":\"Name_chara_1\",\"message\":\"Gon\"}]";

		static Controller StartTitle()
		{
			Engine.Reset();
			// Each frame's fixed step is 0.05 seconds, so ten frames cover half a second.
			Engine.FixedDeltaTime = 0.05f;
			Locator.Instance.Message.Add("ui_test", Messages);
			Engine.SceneBuilder = name => new GameObject(name + "PrefabHolder").AddComponent<PrefabHolder>();
			var ui = Scenes.BuildUi();
			SceneManager.LoadScene("Title");
			Engine.RunFrames(2);
			return ui;
		}

		static T Field<T>(object target, string name)
		{
			// GetField returns null when the runtime type has no non-public instance field of that
			// name, and the GetValue call then throws.
			return (T)target.GetType().GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(target);
		}

		[Fact]
		public void WindowOpensFromItsPrefabAndTheBackKeyClosesIt()
		{
			var ui = StartTitle();
			bool? selected = null;
			var dialog = ui.ShowYesNoDialog(new MessageId("Msg_Test_Question"), yes => selected = yes);
			Engine.RunFrames(10);

			Assert.Equal(WindowType.Dialog, dialog.WindowType);
			Assert.Contains(dialog, ui.GetCanvasChildren(Layer.FrontBack));
			Assert.Equal("Go on?", Field<SyncText>(dialog, "bodyText").text);

			Engine.SetKey(KeyCode.Escape, true);
			Engine.RunFrames(2);
			Engine.SetKey(KeyCode.Escape, false);
			Engine.RunFrames(10);

			// Escape counts as a no, so the callback got false. The destroyed dialog compares
			// equal to null under Unity's overloaded equality.
			Assert.False(selected);
			Assert.True(dialog == null);
			Assert.Empty(ui.GetCanvasChildren(Layer.FrontBack));
		}

		[Fact]
		public void DialogButtonCallsItsCallback()
		{
			var ui = StartTitle();
			bool? selected = null;
			var dialog = ui.ShowYesNoDialog("Sure?", yes => selected = yes);
			Engine.RunFrames(10);

			Taps.Click(Field<UnityEngine.UI.Button>(dialog, "yesButton"));
			Engine.RunFrames(10);

			Assert.True(selected);
			Assert.True(dialog == null);
		}

		[Fact]
		public void SyncTextShowsTheMessageOfItsId()
		{
			StartTitle();
			var text = new GameObject("text").AddComponent<SyncText>();

			text.Sync(new MessageId("Msg_Test_Question"));
			Assert.Equal("Go on?", text.text);
			text.SyncFormat(new MessageId("Msg_Test_Format"), 3, 5);
			Assert.Equal("3 of 5", text.text);
			text.SyncName("chara_1");
			Assert.Equal("Gon", text.text);
			// A missing id gives an empty string, not the id itself.
			text.Sync(new MessageId("Msg_Test_Missing"));
			Assert.Equal(string.Empty, text.text);
		}
	}
}
