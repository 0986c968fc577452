/*
 * Checks the presentation components against the simulated Unity host. SortablePart and
 * SimpleYSorter set sortingOrder from height, and SpriteFadeEffect crossfades through a child
 * overlay when its sprite changes. SpriteHighlightEffect moves a _Highlight material float, two
 * StateMachineBehaviours drive an Animator from its parameters, and NavGraph components draw
 * gizmos in colours from a NavGraphSettings resource. Every test resets the host, builds inactive
 * objects, sets private fields through Scene.Add or Host.Set, activates them, and then advances
 * simulated time with Host.Run or Host.Frame before asserting.
 */
using System.Collections.Generic;
using System.Linq;
using Belmera.Common.AnimationBehaviours;
using Belmera.Common.Effects;
using Belmera.Game.NavGraph;
using Belmera.Game.Sorting;
using UnityEngine;
using Xunit;

namespace Belmera.Tests
{
    /// <summary>Sorting, sprite effects, animator behaviours and editor gizmos.</summary>
    public class PresentationTests
    {
        /// <summary>
        /// SetParent with false keeps a zero local position, so the child renderer sits exactly at
        /// its parent's position.
        /// </summary>
        private static SpriteRenderer Sprite(GameObject parent, string layer, int order = 0)
        {
            var child = new GameObject(parent.name + "Sprite");
            child.transform.SetParent(parent.transform, false);
            var renderer = child.AddComponent<SpriteRenderer>();
            renderer.sortingLayerName = layer;
            renderer.sortingOrder = order;
            return renderer;
        }

        private static int[] Orders(params SpriteRenderer[] renderers)
        {
            return renderers.Select(renderer => renderer.sortingOrder).ToArray();
        }

        [Fact]
        public void SorterOrdersPartsByHeight()
        {
            Host.Reset();
            // The last two arguments are x and y, so the parts stand at heights 0, 5, 2 and 9.
            GameObject low = Scene.Object("Low", 0, 0);
            GameObject high = Scene.Object("High", 0, 5);
            GameObject middle = Scene.Object("Middle", 0, 2);
            GameObject inner = Scene.Object("Inner", 0, 9);
            // Passing true keeps Inner at world y 9 even though it now nests under Low.
            inner.transform.SetParent(low.transform, true);
            SpriteRenderer[] lows = {Sprite(low, "LevelObjects"), Sprite(low, "LevelObjects")};
            SpriteRenderer shadow = Sprite(low, "Ground", 42);
            SpriteRenderer[] highs = {Sprite(high, "LevelObjects"), Sprite(high, "LevelObjects")};
            SpriteRenderer mid = Sprite(middle, "LevelObjects");
            SpriteRenderer nested = Sprite(inner, "LevelObjects");
            // The components are added while the objects are inactive, and the objects are then
            // activated in a different order from their creation.
            foreach (GameObject part in new[] {low, high, middle, inner}) part.AddComponent<SortablePart>();
            foreach (GameObject part in new[] {inner, low, high, middle}) part.SetActive(true);
            Host.Run(0.15f);

            // The nested part (highest) numbers its own renderer; the outer part skips it.
            Assert.Equal(new[] {1, 2}, Orders(highs));
            // Numbering runs from the highest part down: Inner at y 9 gets 0, High at 5 gets 1 and
            // 2, Middle at 2 gets 3, and Low at 0 gets 4 and 5.
            Assert.Equal(new[] {3}, Orders(mid));
            Assert.Equal(new[] {4, 5, 0}, Orders(lows.Append(nested).ToArray()));
            // The shadow on the Ground layer keeps its own 42. Only the LevelObjects renderers are
            // renumbered.
            Assert.Equal(42, shadow.sortingOrder);

            // High drops to y -1, below Low, and Middle leaves, so the expected order becomes
            // Inner 0, Low 1 and 2, High 3 and 4.
            high.transform.position = new Vector3(0, -1, 0);
            middle.SetActive(false);
            Host.Run(0.15f);
            Assert.Equal(new[] {1, 2, 0}, Orders(lows.Append(nested).ToArray()));
            Assert.Equal(new[] {3, 4}, Orders(highs));

            // Parts at the same height keep the order they were added in.
            middle.transform.position = high.transform.position;
            // Middle comes back last at High's height, so it numbers after High's two renderers,
            // taking 5.
            middle.SetActive(true);
            Host.Run(0.15f);
            Assert.Equal(new[] {3, 4, 5}, Orders(highs.Append(mid).ToArray()));
        }

        [Fact]
        public void Sorting_SimpleYSorterOrdersByItsPointAndSkipsIgnored()
        {
            Host.Reset();
            GameObject tree = Scene.Object("Tree", 0, 1.5f);
            SpriteRenderer trunk = tree.AddComponent<SpriteRenderer>();
            SpriteRenderer crown = Sprite(tree, "Default");
            SpriteRenderer ignored = Sprite(tree, "Sky", 42);
            // The sorting point is 1.5 - 0.5 = 1 and the trunk gets -100. After the move it is -2
            // - 0.5 = -2.5 and the trunk gets 250. Both results fit -100 times the point's y.
            var sorter = Scene.Add<SimpleYSorter>(tree,
                "_sortingLayer", "LevelObjects",
                "_sortingPoint", new Vector3(0, -0.5f, 0),
                "_ignoreRenderers", new List<Renderer> {ignored});
            tree.SetActive(true);
            Host.Frame();

            // The crown was made on Default and still ends on LevelObjects, one order above the
            // trunk. The ignored renderer keeps both Sky and 42.
            Assert.Equal(new[] {-100, -99, 42}, Orders(trunk, crown, ignored));
            Assert.Equal(new[] {"LevelObjects", "LevelObjects", "Sky"},
                new[] {trunk, crown, ignored}.Select(renderer => renderer.sortingLayerName));

            // With _invertOrder set, the later renderer counts down instead of up: 250 then 249.
            Host.Set(sorter, "_invertOrder", true);
            tree.transform.position = new Vector3(0, -2, 0);
            Host.Frame();
            Assert.Equal(new[] {250, 249}, Orders(trunk, crown));
        }

        private static Sprite Picture(int size)
        {
            // Sizes 1 and 2 give two distinct sprites, so replacing one with the other counts as a
            // sprite change.
            return UnityEngine.Sprite.Create(new Texture2D(size, size), new Rect(0, 0, size, size), Vector2.zero);
        }

        /// <summary>
        /// The sprite and order 7 are set before activation, and one frame runs so the effect has
        /// created its child overlay before the test reads child 0.
        /// </summary>
        private static SpriteRenderer Faded(Sprite sprite)
        {
            GameObject gameObject = Scene.Object("Faded");
            var renderer = Scene.Add<SpriteRenderer>(gameObject, "_sprite", sprite, "_sortingOrder", 7);
            gameObject.AddComponent<SpriteFadeEffect>();
            gameObject.SetActive(true);
            Host.Frame();
            return renderer;
        }

        [Fact]
        public void SpriteFadeEffectCrossfadesASpriteChange()
        {
            Host.Reset();
            Sprite closed = Picture(1);
            SpriteRenderer renderer = Faded(closed);
            SpriteRenderer overlay = renderer.transform.GetChild(0).GetComponent<SpriteRenderer>();
            // The overlay exists from the start but stays hidden until the sprite changes.
            Assert.False(overlay.gameObject.activeSelf);

            // The sprite change starts the crossfade. The overlay shows the old sprite at full
            // alpha with the same order 7, while the renderer's own alpha drops to 0.
            renderer.sprite = Picture(2);
            Host.Frame();
            Assert.True(overlay.gameObject.activeSelf);
            Assert.Same(closed, overlay.sprite);
            Assert.Equal(7, overlay.sortingOrder);
            Assert.Equal(0f, renderer.color.a);
            Assert.Equal(1f, overlay.color.a);

            // At 0.5 s both alphas are near 0.5, and by 1.05 s the overlay is hidden and the
            // renderer is opaque, which fits a linear fade of about one second.
            Host.Run(0.5f);
            Assert.Equal(0.5f, renderer.color.a, 2);
            Assert.Equal(0.5f, overlay.color.a, 2);
            Host.Run(0.55f);
            Assert.False(overlay.gameObject.activeSelf);
            Assert.Equal(1f, renderer.color.a);
        }

        [Fact]
        public void Effects_FadeCutShortLeavesTheSpriteWholeAfterReenabling()
        {
            Host.Reset();
            SpriteRenderer renderer = Faded(Picture(1));
            SpriteRenderer overlay = renderer.transform.GetChild(0).GetComponent<SpriteRenderer>();
            renderer.sprite = Picture(2);
            Host.Run(0.3f);

            // Disabling 0.3 s into the fade must restore full alpha immediately, and re-enabling
            // must not resume the interrupted fade.
            renderer.gameObject.SetActive(false);
            Assert.Equal(1f, renderer.color.a);
            renderer.gameObject.SetActive(true);
            Host.Run(0.3f);
            Assert.Equal(1f, renderer.color.a);
            Assert.False(overlay.gameObject.activeSelf);
        }

        [Fact]
        public void SpriteHighlightEffectRaisesAndLowersItsOwnMaterial()
        {
            Host.Reset();
            GameObject gameObject = Scene.Object("Highlighted");
            var renderer = gameObject.AddComponent<SpriteRenderer>();
            var effect = gameObject.AddComponent<SpriteHighlightEffect>();
            // The material is taken from another renderer. The assertions then read
            // renderer.material, the renderer's own instance, which is where the effect's values
            // are expected.
            Material shared = Scene.Object("Palette").AddComponent<SpriteRenderer>().material;
            renderer.sharedMaterial = shared;
            gameObject.SetActive(true);

            effect.StartEffect();
            Host.Run(0.1f);
            Material material = renderer.material;
            // The value is 1.12 at 0.1 s and between 1.25 and 1.27 at 0.6 s, so it rises over time
            // rather than jumping.
            Assert.Equal(1.12f, material.GetFloat("_Highlight"), 3);
            Host.Run(0.5f);
            Assert.InRange(material.GetFloat("_Highlight"), 1.25f, 1.27f);

            // After CancelEffect the value returns to 1 within 0.6 s.
            effect.CancelEffect();
            Host.Run(0.6f);
            Assert.Equal(1f, material.GetFloat("_Highlight"), 3);
        }

        /// <summary>
        /// Each tuple becomes one state on layer 0 holding one behaviour, and the animator is
        /// returned already active.
        /// </summary>
        private static Animator Animated(params (string name, float length, StateMachineBehaviour behaviour)[] states)
        {
            GameObject gameObject = Scene.Object("Animated");
            var animator = gameObject.AddComponent<Animator>();
            foreach ((string name, float length, StateMachineBehaviour behaviour) in states)
                animator.AddState(name, length, false, behaviour);
            gameObject.SetActive(true);
            return animator;
        }

        [Fact]
        public void ProgressDrivesTheStateAndEntryPicksARandomVariant()
        {
            Host.Reset();
            // A fixed seed makes the sequence of chosen variants the same on every run.
            Random.InitState(30);
            var random = Scene.Asset<RandomTransitionBehaviour>("Random",
                "_animatorRandomParameter", "Variant", "_randomTransitionsCount", 3);
            var progress = Scene.Asset<AnimationForProcess>("Progress", "_animatorProgressParameter", "Progress");
            Animator animator = Animated(("Idle", 1f, random), ("Build", 2f, progress));
            int idle = Animator.StringToHash("Idle"), build = Animator.StringToHash("Build");

            // Build lasts 2 s, yet after 0.5 s normalizedTime is 0.4 rather than 0.25, so the
            // Progress parameter, not elapsed time, sets the state's position.
            animator.Play(build, 0, 0f);
            animator.SetFloat(Animator.StringToHash("Progress"), 0.4f);
            Host.Run(0.5f);
            Assert.Equal(0.4f, animator.GetCurrentAnimatorStateInfo(0).normalizedTime);
            animator.SetFloat(Animator.StringToHash("Progress"), 0.9f);
            Host.Frame();
            Assert.Equal(0.9f, animator.GetCurrentAnimatorStateInfo(0).normalizedTime);

            var variants = new HashSet<int>();
            // Replaying Build between each Idle makes every Idle play a fresh entry. Thirty
            // entries must yield all of 0, 1 and 2, the three values of _randomTransitionsCount,
            // and nothing else.
            for (var i = 0; i < 30; i++)
            {
                animator.Play(idle, 0, 0f);
                variants.Add(animator.GetInteger(Animator.StringToHash("Variant")));
                animator.Play(build, 0, 0f);
            }
            Assert.Equal(new[] {0, 1, 2}, variants.OrderBy(value => value));
        }

        [Fact]
        public void NavGraphAndPointsDrawGizmosInTheSettingsColors()
        {
            Host.Reset();
            // Pure primary colours let each record's colour show which setting drew it.
            var road = new Color(0, 1, 0);
            var point = new Color(0, 0, 1);
            var obstacle = new Color(1, 0, 0);
            Host.AddResource("NavGraphSettings", Scene.Asset<NavGraphSettings>("NavGraphSettings",
                "_normalGizmoColor", road, "_pointGizmoColor", point, "_obstacleGizmoPointColor", obstacle));
            GameObject graph = Scene.Object("NavGraph");
            // Edge fields are set by path: edge 0 joins vertices 0 and 1 and edge 1 joins 1 and 2,
            // giving the two expected lines.
            Scene.Add<NavGraph>(graph,
                "_vertices", new[] {new Vector2(0, 0), new Vector2(4, 0), new Vector2(4, 3)},
                "_edges[0]._vertex1", 0, "_edges[0]._vertex2", 1,
                "_edges[1]._vertex1", 1, "_edges[1]._vertex2", 2);
            graph.SetActive(true);
            GameObject rock = Scene.Object("Rock", 2, 1);
            // Rock sits at (2,1) with centre offset (0,-1), so its sphere is drawn at (2,0) in the
            // obstacle colour. Well has no offset and draws at its own (1,2) in the point colour.
            Scene.Add<NavGraphPoint>(rock, "_center", new Vector2(0, -1), "_radius", 0.5f, "_obstacle", true);
            GameObject well = Scene.Object("Well", 1, 2);
            Scene.Add<NavGraphPoint>(well, "_radius", 0.25f);
            rock.SetActive(true);
            well.SetActive(true);

            // Host.Gizmos keeps every drawing call in order, so the comparison also fixes graph
            // lines before point spheres.
            Host.DrawGizmos();

            Assert.Equal(new[]
            {
                "Line (0.00, 0.00, 0.00) (4.00, 0.00, 0.00) " + road,
                "Line (4.00, 0.00, 0.00) (4.00, 3.00, 0.00) " + road,
                "WireSphere (2.00, 0.00, 0.00) r=0.5 " + obstacle,
                "WireSphere (1.00, 2.00, 0.00) r=0.25 " + point
            }, Host.Gizmos.Select(record => record + " " + record.Color));
        }
    }
}
