/*
 * Holds the parts of a 3D card model and puts a number mesh on the face in the suit's colour.
 * Diamonds and hearts use the red number object and hide the black one; every other suit does the
 * opposite.
 */
using UnityEngine;

using AlraVex;
using Jalbelio.Events;

namespace Jalbelio.CardAnimations
{
    public class Card3D : MonoBehaviour
    {
        public GameObject front; 
        public GameObject back;
        public GameObject numberValue;
        public GameObject numberValueRed;
        public GameObject numberValueBlack;

        public CardSuit suit;
        public CardValue value;

        public void ApplyNumberMesh(Mesh m)
        {
            if(suit == CardSuit.DIAMOND || suit == CardSuit.HEART)
            {
                numberValueBlack.SetActive(false);
                numberValueRed.GetComponent<MeshFilter>().mesh = m;
            }
            else
            {
                numberValueRed.SetActive(false);
                numberValueBlack.GetComponent<MeshFilter>().mesh = m;
            }
        }
    }
}
