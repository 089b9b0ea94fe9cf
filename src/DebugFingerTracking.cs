/*
 * Shows a UI marker at the pointer while the left mouse button is held and hides it otherwise,
 * moving the marker by setting its anchors each frame.
 */
using UnityEngine;

 public class DebugFingerTracking : MonoBehaviour {

     [SerializeField]
     RectTransform rect;

     // Use this for initialization
     void Start () {
         
     }
     
     // Update is called once per frame
     void Update () {
         if (Input.GetMouseButton(0))
         {
             rect.gameObject.SetActive(true);
             // Dividing by the screen size gives a 0..1 fraction; for example, x 540 on a
             // 1080-wide screen gives 0.5. Setting both anchors to that fraction pins the rect to
             // the pointer.
             var posX = Input.mousePosition.x / Screen.width;
             var posY = Input.mousePosition.y / Screen.height;
             rect.anchorMin = new Vector2(posX, posY);
             rect.anchorMax = rect.anchorMin;
         }
         else
             rect.gameObject.SetActive(false);
     }
 }
