/*
 * Turns a skit setting record into a command object: the record's "name" entry picks the command
 * type and its "values" entry supplies string parameters. Each type name has a validator and a
 * constructor, kept in two parallel tables. A setting becomes a command only if the validator
 * table knows its name and that validator accepts the parameters. Bad names or rejected parameters
 * give null rather than an exception; the casts and key lookups on the raw record are the
 * exceptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Galvezo.Skit.Component;

namespace Galvezo.Skit
{
    public static class SkitSettingConverter
    {
        /// <summary>
        /// Key read from a setting record for the command type name; its value must be a string.
        /// </summary>
        public static readonly string component = "name";
        /// <summary>
        /// Key read from a setting record for the parameter list; its value must be a
        /// List&lt;object&gt;, and each item is turned into a string with ToString.
        /// </summary>
        public static readonly string parameter = "values";

        /// <summary>
        /// The keys match the validator table one for one. A new command needs an entry in both
        /// tables, because a type missing from validators returns null before this table is read.
        /// Entries written with a discard parameter ignore the values entirely.
        /// </summary>
        private static readonly Dictionary<string, Func<List<string>, AbstractCommand>> commandConstructors =
            new Dictionary<string, Func<List<string>, AbstractCommand>>
            {
                {"SYNC_ACTION", _ => new SyncAction()},
                {"INVALID", _ => new Invalid()},
                {"ENTER_NAME", _ => new EnterName()},
                {"SKIP_STOP", _ => new SkipStop()},
                {"POP_TEXT", param => new PopText(param)},
                {"PLAY_BGM", param => new PlayBgm(param)},
                {"PLAY_SE", param => new PlaySe(param)},
                {"PLAY_CV", param => new PlayVoice(param)},
                {"EF_FADE_IN", param => new FadeIn(param)},
                {"EF_FADE_OUT", param => new FadeOut(param)},
                {"POP_IMAGE", param => new PopImage(param)},
                {"POP_ICON", param => new PopIcon(param)},
                {"POP_BACKGROUND", param => new PopBackground(param)},
                {"POP_SCENE", param => new PopScene(param)},
                {"OUT_IMAGE", param => new OutImage(param)},
                {"CHANGE_IMAGE", param => new ChangeImage(param)},
                {"MOVE", param => new Move(param)},
                {"EF_SHAKE", param => new Shake(param)},
                {"EF_JUMP", param => new Jump(param)},
                {"WAIT_TIME", param => new WaitTime(param)},
                {"POP_CHOICE", param => new PopChoice(param)},
                {"POP_TITLE", param => new PopTitle(param)},
                {"SELECT_A", _ => new Label("A")},
                {"SELECT_B", _ => new Label("B")},
                {"SYNC_MERGE", _ => new SyncMerge()},
                {"MERGE_POINT", _ => new MergePoint()},
                {"FADE_IN_SCREEN", param => new FadeInScreen(param)},
                {"FADE_OUT_SCREEN", param => new FadeOutScreen(param)},
                {"CLEAR_LOG", _ => new ClearLog()},
                {"PLAY_MOVIE", param => new PlayMovie(param)},
            };
        
        /// <summary>
        /// Some types share one validator: PLAY_SE and PLAY_CV use PlaySound.Validate, and EF_JUMP
        /// uses Shake.Validate. Types whose commands take no values accept any list.
        /// </summary>
        private static readonly Dictionary<string, Func<List<string>, bool>> validators =
            new Dictionary<string, Func<List<string>, bool>>
            {
                {"SYNC_ACTION", _ => true},
                {"INVALID", _ => true},
                {"ENTER_NAME", _ => true},
                {"SKIP_STOP", _ => true},
                {"POP_TEXT", PopText.Validate},
                {"PLAY_BGM", PlayBgm.Validate},
                {"PLAY_SE", PlaySound.Validate},
                {"PLAY_CV", PlaySound.Validate},
                {"EF_FADE_IN", FadeEffect.Validate},
                {"EF_FADE_OUT", FadeEffect.Validate},
                {"POP_IMAGE", PopImage.Validate},
                {"POP_ICON", PopIcon.Validate},
                {"POP_BACKGROUND", PopBackground.Validate},
                {"POP_SCENE", PopScene.Validate},
                {"OUT_IMAGE", OutImage.Validate},
                {"CHANGE_IMAGE", ChangeImage.Validate},
                {"MOVE", Move.Validate},
                {"EF_SHAKE", Shake.Validate},
                {"EF_JUMP", Shake.Validate},
                {"WAIT_TIME", WaitTime.Validate},
                {"POP_CHOICE", PopChoice.Validate},
                {"POP_TITLE", PopTitle.Validate},
                {"SELECT_A", _ => true},
                {"SELECT_B", _ => true},
                {"SYNC_MERGE", _ => true},
                {"MERGE_POINT", _ => true},
                {"FADE_IN_SCREEN", FadeEffect.Validate},
                {"FADE_OUT_SCREEN", FadeEffect.Validate},
                {"CLEAR_LOG", _ => true},
                {"PLAY_MOVIE", PlayMovie.Validate},
            };

        /// <summary>
        /// Throws KeyNotFoundException if either key is absent and InvalidCastException if the
        /// entries have other types. A null item in the values list makes ToString throw.
        /// </summary>
        public static AbstractCommand SettingToCommand(Dictionary<string, object> setting)
        {
            return SettingToCommand((string) setting[component],
                ((List<object>) setting[parameter]).Select(x => x.ToString()).ToList());
        }

        /// <summary>
        /// Returns null for a null or empty type, an unknown type, or parameters the validator
        /// rejects.
        /// </summary>
        public static AbstractCommand SettingToCommand(string type, List<string> parameters)
        {
            // This guard also matters because Dictionary.ContainsKey throws on a null key.
            if (string.IsNullOrEmpty(type))
            {
              return null;
            }

            if (!validators.ContainsKey(type))
            {
                return null;
            }

            if (!validators[type](parameters))
            {
                return null;
            }

            // With both tables holding the same keys, the null branch is reached only if a type is
            // added to validators alone.
            return commandConstructors.ContainsKey(type) ? commandConstructors[type](parameters) : null;
        }
    }
}
