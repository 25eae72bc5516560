/*
 * One CSV row of a skit: its ID, its component name and ten parameter slots.
 */
namespace Galvezo
{
    // CSVファイルのカラムに対応するクラス
    public class SkitCsvSetting
    {
        public string skitId;
        public string component;
        public string[] parameters = new string[10];
    }
}
