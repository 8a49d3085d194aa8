/*
 * One page of level text: Initialize sets the Text component's string and fades it in through the
 * GuiFader, and Remove starts that fader's fade-out.
 */
using Assets.Scripts.GUI;
using Assets.Scripts.Messages.Story;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.LevelText
{
    public class LevelText : MonoBehaviour
    {
        private Text _text;
        
        public void Initialize(string message)
        {
            _text = GetComponent<Text>();
            _text.text = message;

            GetComponent<GuiFader>().FadeIn(null);
        }
        
        public void Remove()
        {
            GetComponent<GuiFader>().FadeOut(null, true);
        }
    }
}
