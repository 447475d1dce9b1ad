/*
 * Forwards NGUI's OnSelect to messageTarget as messageName with this object; nothing happens
 * without a target.
 */
using UnityEngine;

public class GridItemSelectScript : MonoBehaviour {
   ///////////////
   // MEMBERS
   public GameObject messageTarget;
   public string messageName;

   public void OnSelect() {
      if (this.messageTarget) {
         this.messageTarget.SendMessage(this.messageName, this.gameObject, SendMessageOptions.DontRequireReceiver);
      }
   }
}
