/*
 * In Start, spawns NumberOfNPC yellow "@" labels at font size 96, all at the origin. SpawnType 0
 * uses TextMeshPro components; any other value uses legacy TextMesh components drawn with TheFont.
 */
using UnityEngine;

namespace TMPro.Examples
{
    public class Benchmark03 : MonoBehaviour
    {
        public int SpawnType;
        public int NumberOfNPC = 12;
        public Font TheFont;

        void Awake()
        {

        }


        void Start()
        {
            // Each object is new and unparented, and none is kept in a field.
            for (int i = 0; i < NumberOfNPC; i++)
            {
                if (SpawnType == 0)
                { // Spawn Text GameObjects
                    GameObject go = new GameObject();
                    go.transform.position = new Vector3(0, 0, 0);
                    TextMeshPro textMeshPro = go.AddComponent<TextMeshPro>();
                    textMeshPro.alignment = TextAlignmentOptions.Center;
                    textMeshPro.fontSize = 96;
                    textMeshPro.text = "@";
                    textMeshPro.color = new Color32(255, 255, 0, 255);
                }
                else
                { // Spawn Text Meshes
                    GameObject go = new GameObject();
                    go.transform.position = new Vector3(0, 0, 0);
                    TextMesh textMesh = go.AddComponent<TextMesh>();
                    // Requires TheFont to be assigned. The renderer draws with the font's
                    // material, so glyphs come from that font's texture.
                    textMesh.GetComponent<Renderer>().sharedMaterial = TheFont.material;
                    textMesh.font = TheFont;
                    textMesh.anchor = TextAnchor.MiddleCenter;
                    textMesh.fontSize = 96;
                    textMesh.color = new Color32(255, 255, 0, 255);
                    textMesh.text = "@";
                }
            }
        }

    }
}
