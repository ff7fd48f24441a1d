/*
 * Draws one horizontal bar split into four colored segments whose widths are the players' shares,
 * by setting each sprite's left and right anchor fractions. The segments are chained, since each
 * left edge is copied from the previous segment's right edge. The balance setters must therefore
 * run in order from 1 to 4 on every update, and player 4 always reaches the right end.
 */
using UnityEngine;

namespace MiroLor.JalreRa.Gameplay
{
    public class Widget_BattleState : MonoBehaviour
    {
        public UISprite spritePlayer1;
        public UISprite spritePlayer2;
        public UISprite spritePlayer3;
        public UISprite spritePlayer4;

        public Color32 player1Color
        {
            set
            {
                if(spritePlayer1)
                {
                    spritePlayer1.color = value;
                }
            }
        }
        public float player1Balance
        {
            set
            {
                if(spritePlayer1)
                {
                    // A share of zero or less hides the segment, but its anchors still move, so
                    // the next segment starts at the same edge.
                    spritePlayer1.enabled = value>0;
                    spritePlayer1.leftAnchor.relative = 0;
                    // Segment 1 always starts at 0; a share of 0.25 covers 0 to 0.25.
                    spritePlayer1.rightAnchor.relative = spritePlayer1.leftAnchor.relative + value;
                }
            }
        }
        public Color32 player2Color
        {
            set
            {
                if(spritePlayer2)
                {
                    spritePlayer2.color = value;
                }
            }
        }
        public float player2Balance
        {
            set
            {
                if(spritePlayer1 && spritePlayer2)
                {
                    spritePlayer2.enabled = value>0;
                    // Reads segment 1's right edge as last set, so setting player 2 before player
                    // 1 uses the previous edge.
                    spritePlayer2.leftAnchor.relative = spritePlayer1.rightAnchor.relative;
                    spritePlayer2.rightAnchor.relative = spritePlayer2.leftAnchor.relative + value;
                }
            }
        }
        public Color32 player3Color
        {
            set
            {
                if(spritePlayer3)
                {
                    spritePlayer3.color = value;
                }
            }
        }
        public float player3Balance
        {
            set
            {
                if(spritePlayer2 && spritePlayer3)
                {
                    spritePlayer3.enabled = value>0;
                    spritePlayer3.leftAnchor.relative = spritePlayer2.rightAnchor.relative;
                    spritePlayer3.rightAnchor.relative = spritePlayer3.leftAnchor.relative + value;
                }
            }
        }
        public Color32 player4Color
        {
            set
            {
                if(spritePlayer4)
                {
                    spritePlayer4.color = value;
                }
            }
        }
        public float player4Balance
        {
            set
            {
                if(spritePlayer3 && spritePlayer4)
                {
                    spritePlayer4.enabled = value>0;
                    spritePlayer4.leftAnchor.relative = spritePlayer3.rightAnchor.relative;
                    // Player 4 takes whatever is left. After shares of 0.25, 0.5 and 0.1 it spans
                    // 0.85 to 1 whatever its own value, which only decides whether it is visible.
                    spritePlayer4.rightAnchor.relative = 1;
                }
            }
        }
    }
}
