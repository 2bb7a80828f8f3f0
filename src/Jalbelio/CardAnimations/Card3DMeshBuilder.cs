/*
 * Builds name keys and quad meshes for card faces. meshData maps card, number and back names to
 * fixed Vector4 entries. The two naming methods build names from a suit and a value.
 * GenerateQuadMesh turns a rectangle of texture coordinates into a quad one unit high whose width
 * follows the rectangle's aspect ratio.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using AlraVex;

namespace Jalbelio.CardAnimations
{
    public class Card3DMeshBuilder
    {
        public static Vector3 cardScale = new Vector3(0.7217743f, 1f, 0f);
        public static Vector3 cardNumberScale = new Vector3(1.1780823f, 1f, 0f);

        public static Vector3 cardNumberRelativeSize = new Vector3(0.29435483f, 0.29435483f, 1);

        /// <summary>
        /// Keys are a suit name, a suit name followed by J, Q or K, a number or face letter, or
        /// "back". Reading a key that is not listed through the indexer throws
        /// KeyNotFoundException.
        /// </summary>
        public static Dictionary<string, Vector4> meshData = new Dictionary<string, Vector4>() 
        {
            {"back", new Vector4(0.004882813f, 0.7529297f, 0.1748047f, 0.2421875f)},

            {"spade", new Vector4(0.1845703f, 0.7529297f, 0.1748047f, 0.2421875f)},
            {"clubJ", new Vector4(0.3642578f, 0.7529297f, 0.1748047f, 0.2421875f)},
            {"diamondJ", new Vector4(0.5439453f, 0.7529297f, 0.1748047f, 0.2421875f)},
            {"heartJ", new Vector4(0.7236328f, 0.7529297f, 0.1748047f, 0.2421875f)},
            {"club", new Vector4(0.004882813f, 0.5058594f, 0.1748047f, 0.2421875f)},
            {"spadeJ", new Vector4(0.1845703f, 0.5058594f, 0.1748047f, 0.2421875f)},
            {"heartQ", new Vector4(0.3642578f, 0.5058594f, 0.1748047f, 0.2421875f)},
            {"diamondK", new Vector4(0.5439453f, 0.5058594f, 0.1748047f, 0.2421875f)},
            {"heartK", new Vector4(0.7236328f, 0.5058594f, 0.1748047f, 0.2421875f)},
            {"diamond", new Vector4(0.004882813f, 0.2587891f, 0.1748047f, 0.2421875f)},
            {"clubQ", new Vector4(0.1845703f, 0.2597656f, 0.1748047f, 0.2421875f)},
            {"spadeQ", new Vector4(0.3642578f, 0.2587891f, 0.1748047f, 0.2421875f)},
            {"spadeK", new Vector4(0.5439453f, 0.2597656f, 0.1748047f, 0.2421875f)},
            {"heart", new Vector4(0.004882813f, 0.01171875f, 0.1748047f, 0.2421875f)},
            {"diamondQ", new Vector4(0.1835938f, 0.01171875f, 0.1748047f, 0.2421875f)},
            {"clubK", new Vector4(0.3642578f, 0.01171875f, 0.1748047f, 0.2421875f)},

            {"10", new Vector4(0.7275391f, 0.1523438f, 0.08398438f, 0.07128906f)},
            {"6", new Vector4(0.9121094f, 0.3291016f, 0.08398438f, 0.07128906f)},
            {"3", new Vector4(0.9121094f, 0.4169922f, 0.08398438f, 0.07128906f)},
            {"Q", new Vector4(0.9091797f, 0.1523438f, 0.08398438f, 0.07128906f)},
            {"2", new Vector4(0.8232422f, 0.4169922f, 0.08398438f, 0.07128906f)},
            {"5", new Vector4(0.8212891f, 0.3291016f, 0.08398438f, 0.07128906f)},
            {"8", new Vector4(0.8222656f, 0.2441406f, 0.08398438f, 0.07128906f)},
            {"K", new Vector4(0.7275391f, 0.05761719f, 0.08398438f, 0.07128906f)},
            {"J", new Vector4(0.8212891f, 0.1523438f, 0.08398438f, 0.07128906f)},
            {"7", new Vector4(0.7265625f, 0.2441406f, 0.08398438f, 0.07128906f)},
            {"4", new Vector4(0.7265625f, 0.3291016f, 0.08398438f, 0.07128906f)},
            {"1", new Vector4(0.734375f, 0.4169922f, 0.08398438f, 0.07128906f)},
            {"A", new Vector4(0.7275391f, 0.05761719f, 0.08398438f, 0.07128906f)},
            {"9", new Vector4(0.9111328f, 0.2441406f, 0.08398438f, 0.07128906f)}
        };

        public static string GetMeshNameForCard(CardSuit suit, CardValue value)
        {
            // Lowercases the suit's verbose name and appends the value's text in upper case, but
            // only for jack, queen and king. Every other value yields the bare suit name.
            string meshName = CardDebug.CardSuitVerbose[suit].ToLower();
            switch (value)
            {
                case CardValue.JACK:
                case CardValue.QUEEN:
                case CardValue.KING:
                    meshName += CardDebug.CardValueText[value].ToUpper();
                    break;
            }
            return meshName;
        }

        /// <summary>
        /// Same as GetMeshNameForCard, except that only a king gets the value suffix; jacks and
        /// queens yield the bare suit name.
        /// </summary>
        public static string GetMeshNameForCardExceptKing(CardSuit suit, CardValue value)
        {
            string meshName = CardDebug.CardSuitVerbose[suit].ToLower();
            switch (value)
            {
                case CardValue.KING:
                    meshName += CardDebug.CardValueText[value].ToUpper();
                    break;
            }
            return meshName;
        }

        public static Mesh GenerateQuadMesh(string meshName, Vector2 bottomLeft, float width, float height)
        {
            // Example: width 0.2 and height 0.1 give a ratio of 2, so the vertices span x from -1
            // to 1 and y from -0.5 to 0.5. The quad is always one unit high.
            float ratio = width / height;

            Mesh mesh = new Mesh();
            mesh.name = meshName;

            Vector3[] vertices = new[]{
                new Vector3( -ratio/2, +0.5f, 0 ),
                new Vector3( +ratio/2, +0.5f, 0),
                new Vector3( -ratio/2, -0.5f, 0),
                new Vector3( +ratio/2, -0.5f, 0),
            };

            // UVs follow the vertex order top-left, top-right, bottom-left, bottom-right. The top
            // edge therefore samples bottomLeft.y + height, and the texture appears upright.
            Vector2[] uvs = new[]{
                new Vector2 (bottomLeft.x, bottomLeft.y + height),
                new Vector2 (bottomLeft.x + width, bottomLeft.y + height),
                new Vector2 (bottomLeft.x, bottomLeft.y),
                new Vector2 (bottomLeft.x + width, bottomLeft.y),
            };

            // Two triangles, 0-1-2 and 1-3-2, share the 1-2 diagonal. Both wind clockwise when
            // seen from negative z, which Unity treats as the front face, so the quad shows to a
            // camera looking along +z.
            int[] triangles = new[]{0, 1, 2, 1, 3, 2};

            mesh.vertices = vertices;
            mesh.uv = uvs;
            mesh.triangles = triangles;
            return mesh;
        }
    }
}
