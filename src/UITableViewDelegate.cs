using UnityEngine;

/// <summary>
/// This supplies a table view with its cell count, the cell contents and the end-of-scroll notice.
/// </summary>
public interface UITableViewDelegate
{
    /// <summary>
    /// UITableViewが持つセルの数を返却する。
    /// </summary>
    int NumberOfCell();

    /// <summary>
    ///UITableView指定しの列番号にCellを反映する
    /// </summary>
    void BindCell(int rowIndex, GameObject cell);

    /// <summary>
    /// これ以上どかそうとしてもスクロールせずUITableView端まで来ることを知らせる。
    /// </summary>
    void DidScrollEnd();
}
