/*
 * Shows a paged info box. Show loads title and text keys, sets tween delays, reveals the box and
 * plays the open sound; the button handlers then page through the texts and close it. The number
 * of pages comes from the text keys, and pages past the last title reuse that title. Closing hides
 * the box and sends callbackMessage to callbackTarget.
 */
using System.Collections.Generic;
using UnityEngine;

public class InfoBoxScript : MonoBehaviour {
   ///////////////
   // MEMBERS
   public GameObject boxRoot;
   public UILocalize titleLocalize;
   public UILocalize textLocalize;
   public UILabel pageCountLabel;
   public UILabel pageSeparatorLabel;
   public UILabel currentPageLabel;
   public string nextSpriteName;
   public string closeSpriteName;
   public GameObject previousButton;
   public GameObject nextButton;
   public GameObject pageButtonsRoot;
   public GameObject callbackTarget;
   public string callbackMessage;
   private int currentIndex;
   private UISprite nextButtonSprite;

   private List<string> titleIds = new List<string>();
   private List<string> textIds = new List<string>();

   ///////////////
   // METHODS
   void Awake() {
      // Keeps the next button's sprite so UpdateText can switch it between next and close; the box
      // starts hidden.
      this.nextButtonSprite = Utility.FindChildByName(this.nextButton, LanguageSupport.ewd(), true).GetComponent<UISprite>();
      Utility.SetVisible(this.boxRoot, false, false);
   }

   /// <summary>
   /// delay goes to every scale and alpha tween under the box, inactive ones included, and to the
   /// open sound; the page count label shows the number of text keys.
   /// </summary>
   public void Show(string[] titleIds, string[] localizationIds, float delay) {
      this.titleIds.Clear();
      this.textIds.Clear();
      this.titleIds.AddRange(titleIds);
      this.textIds.AddRange(localizationIds);
      DisableCollidersScript.ReInitialize();
      this.pageCountLabel.text = string.Format(LanguageSupport.esw(), localizationIds.Length);
      this.currentIndex = 0;
      TweenScale[] scaleTweens = this.boxRoot.GetComponentsInChildren<TweenScale>(true);
      for (int i = 0; i < scaleTweens.Length; i++) {
         scaleTweens[i].delay = delay;
      }
      TweenAlpha[] alphaTweens = this.boxRoot.GetComponentsInChildren<TweenAlpha>(true);
      for (int i = 0; i < alphaTweens.Length; i++) {
         alphaTweens[i].delay = delay;
      }
      Utility.SetVisible(this.boxRoot, true, false);
      UpdateText(this.currentIndex);
      SoundManagerScript.PlaySound(this.boxRoot.gameObject, SoundManagerScript.SoundType.Info_Open, delay);
   }
   
   private void OnButtonMessageClose()
   {
      CloseMyself();
   }

   private void OnButtonMessageNext()
   {
      // On the last page Next closes the box, so one button serves both.
      if (this.currentIndex >= this.textIds.Count - 1) {
         CloseMyself();
         return;
      }
      UpdateText(this.currentIndex + 1);
   }

   private void OnButtonMessagePrevious()
   {
      // Ignored on the first page.
      if (this.currentIndex < 1) {
         return;
      }
      UpdateText(this.currentIndex - 1);
   }

   private void CloseMyself() {
      // Resets the box's tweeners, hides the box, then sends the callback, which needs no
      // receiver.
      Utility.ResetTweeners(this.boxRoot);
      Utility.SetVisible(this.boxRoot, false, false);
      if (this.callbackTarget) {
         this.callbackTarget.SendMessage(this.callbackMessage, SendMessageOptions.DontRequireReceiver);
      }
   }
   
   private void UpdateText(int index) {
      this.currentIndex = index;
      // Pages past the last title reuse it, e.g. one title and three texts show that title on all
      // three pages.
      this.titleLocalize.key = (index < this.titleIds.Count ? this.titleIds[index] : this.titleIds[this.titleIds.Count - 1]);
      this.textLocalize.key = this.textIds[index];
      // The page label is 1-based, so index 0 shows 1.
      this.currentPageLabel.text = string.Format(LanguageSupport.esw(), this.currentIndex + 1);
      if (this.currentIndex == 0) {
         // Focus goes to the next button only on the first page.
         UICamera.selectedObject = this.nextButton;
      }
      Utility.SetVisible(this.previousButton, this.currentIndex > 0, true);
      // Page buttons and counters show only when there is more than one page.
      Utility.SetVisible(this.pageButtonsRoot, this.textIds.Count > 1, true);
      Utility.SetVisible(this.pageCountLabel.gameObject, this.textIds.Count > 1, true);
      Utility.SetVisible(this.pageSeparatorLabel.gameObject, this.textIds.Count > 1, true);
      Utility.SetVisible(this.currentPageLabel.gameObject, this.textIds.Count > 1, true);
      if (this.nextButtonSprite != null) {
         // On the last page the next button shows the close sprite.
         this.nextButtonSprite.spriteName = (this.currentIndex >= this.textIds.Count - 1 ? this.closeSpriteName : this.nextSpriteName);
      }
      this.textLocalize.Localize();
      this.titleLocalize.Localize();
      if (AssignGamepadButtonsScript.Instance != null) {
         AssignGamepadButtonsScript.Instance.ReinitializeNeighbors(true);
      }
   }
}
