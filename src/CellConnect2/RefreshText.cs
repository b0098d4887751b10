using System.Collections;
using UnityEngine;

namespace CellConnect2
{
    /// <summary>
    ///    This Component enables the refreshing of the texts for the boards after the shape is correctly placed on the board.
    ///     It takes care of the resizing of the texts.
    /// </summary>
    public class RefreshText : MonoBehaviour
    {
        private void Awake()
        {
            // The handler is a static event, so OnDestroy must unsubscribe or the event keeps
            // calling destroyed objects.
            GamePlayScriptCellConnect2.RefreshBoardObjects += Refresh;
        }

        private void OnDestroy()
        {
            GamePlayScriptCellConnect2.RefreshBoardObjects -= Refresh;
        }

        /// <summary>
        ///     This is the key method of the class, it refreshes the ExSprite font text the RefreshText is attached to.
        /// </summary>
        public void Refresh()
        {
            // Only the exSpriteFont overload is used here. The TextMesh overload is never called
            // from this class.
            RefreshTextMesh(GetComponent<exSpriteFont>());
        }

        /// <summary>
        ///     Refreshes the text, based on the type which it is attached too.
        /// </summary>
        /// <param name="text">Text on which the RefreshText Component is attached.</param>
        private void RefreshTextMesh(TextMesh text)
        {
            // Longer numbers get smaller characters so they fit a tile. Lengths of 0 or 5 and
            // above keep their current size.
            switch (text.text.Length)
            {
                case 1:
                    text.characterSize = 0.1f;
                    break;
                case 2:
                    text.characterSize = 0.08f;
                    break;
                case 3:
                    text.characterSize = 0.068f;
                    break;
                case 4:
                    text.characterSize = 0.068f;
                    break;
            }
            if (GetComponent<SetSortingOrder>())
            {
                GetComponent<SetSortingOrder>().SetOrder();
            }
        }

        /// <summary>
        ///     Refreshes the text, based on the type which it is attached.
        /// </summary>
        /// <param name="text">ExSprite, on which the RefreshText Component is attached.</param>
        private void RefreshTextMesh(exSpriteFont text)
        {
            // The render camera is reassigned on every refresh so the font draws through the
            // gameplay camera.
            text.renderCamera = GamePlayScriptCellConnect2.Instance.GamePlayCamera;
            switch (text.text.Length)
            {
                // The scale shrinks from 0.01 for one character to 0.007 for four. Other lengths
                // keep the previous scale.
                case 1:
                    text.scale = new Vector2(0.01f, 0.01f);
                    break;
                case 2:
                    text.scale = new Vector2(0.009f, 0.009f);
                    break;
                case 3:
                    text.scale = new Vector2(0.008f, 0.008f);
                    break;
                case 4:
                    text.scale = new Vector2(0.007f, 0.007f);
                    break;
            }
            // Commit applies the new scale before the sorting order is reset.
            text.Commit();
            if (GetComponent<SetSortingOrder>())
            {
                GetComponent<SetSortingOrder>().SetOrder();
            }
        }

        /// <summary>
        ///     Used for 5 tiles black out grey text when clicked on PowerUp
        /// </summary>
        /// <returns>The blast.</returns>
        public IEnumerator AnimateBlast(Color color)
        {
            iTween.ScaleTo(gameObject, new Vector3(1.1f, 1.1f, 1f), 0.2f);
            yield return new WaitForSeconds(0.2f);
            iTween.ScaleTo(gameObject, new Vector3(1f, 1f, 1f), 0.2f);
            yield return new WaitForSeconds(0.2f);
            iTween.ScaleTo(gameObject, new Vector3(1.2f, 1.2f, 1f), 0.5f);
            // The destroy is scheduled for 0.5 seconds, after the dust spawn 0.2 seconds from now,
            // so transform is still valid when the dust is created.
            Destroy(gameObject, 0.5f);
            yield return new WaitForSeconds(0.2f);
            Singleton<MSOnPSManager>.Me.CreateDust(transform, color).transform.position += new Vector3(0f, 0.1f, 0f);
        }
    }
}
