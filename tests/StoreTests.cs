/*
 * Checks store behaviour in three parts. A bow can be bought when gold equals its price. The
 * purchase dialog's canvas stays interactable while TutorialManager makes the other canvases'
 * groups non-interactable, with its private statics set and called through reflection.
 * RuntimeRawImage builds its quad from the texture rectangle the atlas reports.
 * PurchaseGUI.AlwaysActive is reset in a finally block so later tests do not inherit it.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class StoreTests
    {
        [Fact]
        public void A_bow_can_be_bought_with_gold_equal_to_its_price()
        {
            World.Fresh();
            TinyData save = TestData.NewSave();
            save.Gold = 500;

            // The boundary case: 500 gold against a price of 500 must pass.
            Assert.True(new BowInfo { Price = 500 }.CanBeBought);
        }

        [Fact]
        public void The_purchase_dialog_stays_clickable_while_a_tutorial_locks_the_canvases()
        {
            World.Fresh();
            PurchaseGUI purchase = new GameObject("PurchaseGUI").AddComponent<PurchaseGUI>();
            purchase.CurrentCanvas = new GameObject("PurchaseCanvas").AddComponent<Canvas>();
            // With AlwaysActive set, the purchase canvas is the one expected to stay interactable.
            PurchaseGUI.AlwaysActive = true;
            var menu = new GameObject("Menu").AddComponent<Canvas>();
            // The canvases a sequence collects (the framework's canvas prefabs are engine content).
            const BindingFlags Static = BindingFlags.Static | BindingFlags.NonPublic;
            // Both canvases are in the list, so the different outcomes depend only on which one is
            // the purchase canvas.
            typeof(TutorialManager).GetField("canvases", Static).SetValue(null, new List<GameObject> { menu.gameObject, purchase.CurrentCanvas.gameObject });
            try
            {
                typeof(TutorialManager).GetMethod("RefreshGroups", Static).Invoke(null, new object[] { true });

                Assert.False(menu.GetComponent<CanvasGroup>().interactable);
                Assert.True(purchase.CurrentCanvas.GetComponent<CanvasGroup>().interactable);
            }
            finally
            {
                PurchaseGUI.AlwaysActive = false;
            }
        }

        // A graphic that shows the mesh it last built.
        class ProbeImage : RuntimeRawImage
        {
            /// <summary>
            /// Exposes the protected workerMesh that the graphic fills during Rebuild.
            /// </summary>
            public Mesh Mesh { get { return workerMesh; } }
        }

        [Fact]
        public void An_atlas_image_is_drawn_at_the_place_the_atlas_gives()
        {
            World.Fresh();
            var image = new GameObject("Image", typeof(RectTransform)).AddComponent<ProbeImage>();
            image.rectTransform.sizeDelta = new Vector2(64, 32);
            var bundleObject = new RalroRoBundleObject { GUID = "icon" };
            image.textureObj = bundleObject;

            // As RuntimeAtlas answers once the image is in the atlas.
            image.OnImageLoaded(bundleObject, null, new Rect(0.25f, 0.5f, 0.25f, 0.125f), true);
            image.Rebuild(CanvasUpdate.PreRender);

            // One quad: four vertices.
            Assert.Equal(4, image.Mesh.vertexCount);
            // uv[0] is the rect's minimum corner, (0.25, 0.5).
            Assert.Equal(new Vector2(0.25f, 0.5f), image.Mesh.uv[0]);
            // uv[2] is the opposite corner: x is 0.25 + 0.25 = 0.5 and y is 0.5 + 0.125 = 0.625.
            Assert.Equal(new Vector2(0.5f, 0.625f), image.Mesh.uv[2]);
        }
    }
}
