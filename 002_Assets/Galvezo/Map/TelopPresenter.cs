/*
 * Routes telop text lists to one of two child rows: the first TelopRow found becomes the upper row
 * and the second becomes the lower row. Add cuts short whatever that row is showing and starts the
 * new list. With fewer than two rows, both rows stay unset.
 */
using SolteRex.Action;
using UnityEngine;

namespace Galvezo.Map
{
    public class TelopPresenter : MonoBehaviour
    {
        TelopRow upperRow;
        TelopRow lowerRow;

        void Awake()
        {
            var rows = GetComponentsInChildren<TelopRow>();
            if (rows.Length >= 2)
            {
                upperRow = rows[0];
                lowerRow = rows[1];
            }
        }

        public void Add(TelopCategory category, string[] textList)
        {
            if (category == TelopCategory.Upper)
            {
                upperRow.Finish();
                upperRow.StartPreview(textList);
            }
            if (category == TelopCategory.Lower)
            {
                lowerRow.Finish();
                lowerRow.StartPreview(textList);
            }
        }
    }
}
