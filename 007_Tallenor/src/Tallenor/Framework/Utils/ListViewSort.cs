/*
 * Orders ListView items by the text of one column, compared as plain strings, as numbers or as
 * dates, with an option to reverse the order.
 */
namespace Tallenor.Framework.Utils {
    using System;
    using System.Collections;
    using System.Windows.Forms;
    public class ListViewSort : System.Collections.IComparer {
        private int column;
        private bool descending;
        private Tallenor.Framework.Utils.SortType sortType;
        public ListViewSort() {
            column = 0;
        }
        /// <summary>
        /// Desc is unboxed to bool, so a value that is not a bool throws.
        /// </summary>
        public ListViewSort(int column, object Desc, SortType sortType = SortType.String) {
            descending = (bool)Desc;
            this.column = column;
            this.sortType = sortType;
        }
        public int Compare(object x, object y) {
            int result = 0;
            // Both items must have a subitem at column, or the indexer throws.
            string leftText = ((System.Windows.Forms.ListViewItem)x).SubItems[column].Text;
            string rightText = ((System.Windows.Forms.ListViewItem)y).SubItems[column].Text;
            switch (sortType) {
            case SortType.String:
                result = string.Compare(leftText, rightText);
                break;
            case SortType.Value:
                double leftValue;
                double rightValue;
                // A failed TryParse leaves 0, so text such as "n/a" sorts like 0, after "-1".
                double.TryParse(leftText, out leftValue);
                double.TryParse(rightText, out rightValue);
                result = leftValue.CompareTo(rightValue);
                break;
            case SortType.DateTime:
                System.DateTime leftDate;
                System.DateTime rightDate;
                // Dates are compared only when both texts parse; otherwise the texts are compared
                // as strings.
                if (System.DateTime.TryParse(leftText, out leftDate) && System.DateTime.TryParse(rightText, out rightDate)) {
                    result = System.DateTime.Compare(leftDate, rightDate);
                }
                else {
                    result = string.Compare(leftText, rightText);
                }
                break;
            }
            // Negating the result reverses the order for descending sorts.
            if (descending) {
                return -result;
            }
            return result;
        }
    }
}
