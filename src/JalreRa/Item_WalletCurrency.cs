/*
 * Wallet balance display for one currency. Each assignment writes the value with thousands
 * grouping and the currency tag into the label, so 1234567 Coins shows as
 * "1,234,567[Currency_Coins]" under a comma-grouping culture. Rises and falls play their own
 * particle effect and sound.
 */
using MiroLor;
using UnityEngine;

namespace MiroLor.JalreRa
{
    public class Item_WalletCurrency : MonoBehaviour
    {
        /// <summary>
        /// -1 means no value has been shown yet, so the first assignment sets the label without
        /// playing any effect.
        /// </summary>
        private int _cash = -1;

        public UILabel labelCash;

        public ParticleSystem fxCashUp;
        public ParticleSystem fxCashDown;

        public AudioClip acCashUp;
        public AudioClip acCashDown;

        public Model_Wallet.Currency currency = Model_Wallet.Currency.Coins;
        public int cash
        {
            set
            {
                if (labelCash)
                {
                    switch (currency)
                    {
                        case Model_Wallet.Currency.Coins:

                            labelCash.text = value.ToString("##,0") + "[Currency_Coins]";

                            break;

                        case Model_Wallet.Currency.Stars:

                            labelCash.text = value.ToString("##,0") + "[Currency_Stars]";

                            break;
                    }
                }

                // Effects need both the particle system and the clip to be assigned. Setting the
                // same value twice plays neither effect.
                if (_cash != -1 && _cash < value && fxCashUp && acCashUp)
                {
                    fxCashUp.Play();

                    AudioSource.PlayClipAtPoint(acCashUp, Vector3.zero);
                }

                if (_cash != -1 && _cash > value && fxCashDown && acCashDown)
                {
                    fxCashDown.Play();

                    AudioSource.PlayClipAtPoint(acCashDown, Vector3.zero);
                }

                _cash = value;
            }
        }

        protected void Awake()
        {
            _cash = -1;
        }
    }
}
