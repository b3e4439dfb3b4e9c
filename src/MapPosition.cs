/*
 * A mutable row and column pair for grid positions, compared by value through IsTheSameAs rather
 * than by reference.
 */
using UnityEngine;

// マップ上の位置を表現するクラス
public class MapPosition {

    // コンストラクタ
    public MapPosition(int row, int column) {
        
        Row = row;
        Column = column;
    }

    // プロパティ
    public int Row {
        get; set;
    }

    public int Column {
        get; set;
    }

    // 行と列で比較する
    public bool IsTheSameAs(MapPosition mapPos) {

        // mapPos must be non-null.
        if (Row == mapPos.Row && Column == mapPos.Column)
            return true;
        else
            return false;
    }
}
