/*
 * One parsed skit: its SkitID and the ordered list of its commands.
 */
using Galvezo.Skit.Component;
using System.Collections.Generic;

namespace Galvezo
{
    ///<summary>
    /// Quest一つ分のCSVを識別するコマンドを含んだクラス
    ///</summary>
    public class SkitSetting
    {
        // スキットCSVのID
        public SolteRex.SkitID skitId;
        public List<AbstractCommand> commands;
    }
}
