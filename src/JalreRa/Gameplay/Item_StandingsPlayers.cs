/*
 * Animates a four-player result screen. Play stores balances, with negatives raised to zero, plus
 * their maximum, then restarts a timer; Update then grows a shared counter from 0 to that maximum
 * over the play time. Each slider and counter shows the counter capped at its player's balance,
 * the slider as a fraction of the maximum. On the frame the timer reaches the play time, every
 * player whose balance equals the maximum is marked as a winner and the animation stops.
 */
using UnityEngine;

namespace MiroLor.JalreRa.Gameplay
{
    public class Item_StandingsPlayers : MonoBehaviour
    {
        public UISlider sliderPlayer1;
        public UISlider sliderPlayer2;
        public UISlider sliderPlayer3;
        public UISlider sliderPlayer4;

        public UILabel labelPlayer1Counter;
        public UILabel labelPlayer2Counter;
        public UILabel labelPlayer3Counter;
        public UILabel labelPlayer4Counter;
        public UILabel labelResult;

        /// <summary>
        /// _curCounter is the animated value and _maxCounter the largest balance.
        /// </summary>
        float _curCounter;
        float _maxCounter;
        float _elapsedTime;
        /// <summary>
        /// Starting at 1 while _elapsedTime is 0 means Update animates once with all balances at
        /// zero, even before Play is called.
        /// </summary>
        float _playTime = 1;
        float _player1Balance;
        float _player2Balance;
        float _player3Balance;
        float _player4Balance;

        public Color32 player1Color
        {
            set
            {
                if(sliderPlayer1)
                {
                    sliderPlayer1.foregroundWidget.color = value;
                }
            }
        }
        public Color32 player2Color
        {
            set
            {
                if(sliderPlayer2)
                {
                    sliderPlayer2.foregroundWidget.color = value;
                }
            }
        }
        public Color32 player3Color
        {
            set
            {
                if(sliderPlayer3)
                {
                    sliderPlayer3.foregroundWidget.color = value;
                }
            }
        }
        public Color32 player4Color
        {
            set
            {
                if(sliderPlayer4)
                {
                    sliderPlayer4.foregroundWidget.color = value;
                }
            }
        }
        public string resultText
        {
            set
            {
                if(labelResult)
                {
                    labelResult.text = value;
                }
            }
        }
        /// <summary>
        /// Negative balances count as zero. _maxCounter starts again from this call's balances.
        /// </summary>
        public void Play(float p1,float p2,float p3,float p4, float time = 1)
        {
            _player1Balance = Mathf.Max(0, p1);
            _maxCounter = _player1Balance;
            _player2Balance = Mathf.Max(0, p2);
            _maxCounter = Mathf.Max(_maxCounter, _player2Balance);
            _player3Balance = Mathf.Max(0, p3);
            _maxCounter = Mathf.Max(_maxCounter, _player3Balance);
            _player4Balance = Mathf.Max(0, p4);
            _maxCounter = Mathf.Max(_maxCounter, _player4Balance);
            _elapsedTime = 0;
            // Restarting _elapsedTime at zero below _playTime is what starts the animation in Update.
            _playTime = time;
        }

        /// <summary>
        /// Each winner writes labelResult, so on a tie the highest player number is shown. Balances
        /// 30, 30, 10, 0 end with "Player 2 wins!", and all-zero balances end with "Player 4
        /// wins!".
        /// </summary>
        private void UpdateSliderPlayer(bool winner, UISlider slider, int player)
        {
            if(winner)
            {
                slider.foregroundWidget.GetComponent<UISprite>().spriteName = "Frame_YY";
                labelResult.color = slider.foregroundWidget.color;
                labelResult.text = string.Format("Player {0} wins!",player);
            }
            else
            {
                slider.foregroundWidget.GetComponent<UISprite>().spriteName = "BorderIn_00";
            }
        }
        private void Update()
        {
            // A play time of zero or less keeps this false, so neither the bars nor the result
            // change.
            if( _elapsedTime < _playTime)
            {
                _elapsedTime += Time.deltaTime;
                if(_elapsedTime >= _playTime)
                {
                    // Clamping lets the lerp below reach exactly the maximum and keeps the outer
                    // check false from the next frame on.
                    _elapsedTime = _playTime;
                    UpdateSliderPlayer( _player1Balance >= _maxCounter, sliderPlayer1, 1);
                    UpdateSliderPlayer( _player2Balance >= _maxCounter, sliderPlayer2, 2);
                    UpdateSliderPlayer( _player3Balance >= _maxCounter, sliderPlayer3, 3);
                    UpdateSliderPlayer( _player4Balance >= _maxCounter, sliderPlayer4, 4);
                }
                // Example with balances 10, 40, 20, 0 over 2 s: at 1 s the counter is 20, so the
                // sliders read 0.25, 0.5, 0.5 and 0, and the counters show 10, 20, 20 and 0.
                _curCounter = Mathf.Lerp(0,_maxCounter,_elapsedTime/_playTime);
                // When the maximum is zero every slider shows 0 rather than dividing by it.
                sliderPlayer1.value = _maxCounter>0 ? Mathf.Min(_curCounter, _player1Balance) / _maxCounter : 0;
                sliderPlayer2.value = _maxCounter>0 ? Mathf.Min(_curCounter, _player2Balance) / _maxCounter : 0;
                sliderPlayer3.value = _maxCounter>0 ? Mathf.Min(_curCounter, _player3Balance) / _maxCounter : 0;
                sliderPlayer4.value = _maxCounter>0 ? Mathf.Min(_curCounter, _player4Balance) / _maxCounter : 0;
                // The count is truncated, so 19.8 shows as 19.
                labelPlayer1Counter.text = string.Format("{0}",(int)Mathf.Min(_curCounter, _player1Balance));
                labelPlayer2Counter.text = string.Format("{0}",(int)Mathf.Min(_curCounter, _player2Balance));
                labelPlayer3Counter.text = string.Format("{0}",(int)Mathf.Min(_curCounter, _player3Balance));
                labelPlayer4Counter.text = string.Format("{0}",(int)Mathf.Min(_curCounter, _player4Balance));
            }
        }
    }
}
