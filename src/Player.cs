/*
 * Holds a player's team, fixed at construction, and an AI controller that can be assigned or
 * replaced at any time.
 */
using UnityEngine;

// プレイヤーごとの情報を管理するクラス
public class Player {

    private AIPlayer aiPlayer;

    // コンストラクタ
    public Player(Team team) {

        this.team = team;
    }

    // プロパティ
    public Team team { get; private set; }

    public AIPlayer AIPlayer {
        get {
            return aiPlayer;
        }
        set {
            aiPlayer = value;
        }
    }
}
