/*
 * Builds small UI hierarchies by hand and drives list, layout, scroll, carousel and animated-text
 * components outside the game scene, stepping time with Host.Frame and Host.Step. Ui makes
 * RectTransform objects at a given x and size. List wires a MultiItems to a sample item that it
 * clones, and Gallery puts a horizontal scroll snap of dog items on top of List. Fields the scene
 * would serialize are set through reflection with Set. Where startup matters, components are added
 * to inactive objects, wired, and only then activated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using Xunit;

/// <summary>The UI parts outside the game's scene.</summary>
public class UiPartsTests
{
    /// <summary>
    /// Each test starts from a reset host with its own data folder.
    /// </summary>
    private static void Start()
    {
        Host.Reset();
        Host.SetDataFolder(Launch.NewFolder());
    }

    private static GameObject Ui(string name, Transform parent = null, float x = 0, float width = 0, float height = 0)
    {
        // Passing typeof(RectTransform) makes the object a UI rect from the start, so the cast
        // below holds.
        var go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent);
        go.transform.localPosition = new Vector3(x, 0, 0);
        ((RectTransform)go.transform).sizeDelta = new Vector2(width, height);
        return go;
    }

    /// <summary>Sets a serialized private field, as the scene does.</summary>
    private static void Set(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);

    /// <summary>A MultiItems whose sample item (of type T) sits in a content object.</summary>
    private static MultiItems List<T>(out T sample) where T : MultiItemsChild
    {
        // The content object is the sample's parent, and the generated clones are placed there.
        var content = Ui("Content");
        sample = Ui("Item", content.transform).AddComponent<T>();
        // The item's parent is its own object, which is what MultiItems is expected to clone and
        // toggle.
        sample.parent = sample.gameObject;
        var items = new GameObject("Items").AddComponent<MultiItems>();
        items.sampleItem = sample;
        // The sample counts as the first item, so generating n items adds n - 1 clones.
        items.itemList = new List<MultiItemsChild> { sample };
        return items;
    }

    /// <summary>
    /// A 1 × 1 texture, named so the sprites can be told apart.
    /// </summary>
    private static Sprite Sprite(string name) => UnityEngine.Sprite.Create(new Texture2D(1, 1) { name = name }, new Rect(0, 0, 1, 1), Vector2.zero);

    [Fact]
    public void MultiItems_generates_sets_up_and_regenerates_text_items_and_refuses_a_count_mismatch()
    {
        Start();
        MultiItems items = List(out MultiItemsSimpleText sample);
        sample.text = sample.gameObject.AddComponent<Text>();
        Transform content = sample.transform.parent;

        // Three values give the sample plus two clones under the content object.
        items.GenerateAndSetup("a", "b", "c");
        Assert.Equal(new[] { "a", "b", "c" }, items.itemList.Select(i => ((MultiItemsSimpleText)i).text.text));
        Assert.Equal(3, content.childCount);

        items.GenerateAndSetup(new List<string> { "d", "e" });
        // Unity destroys objects at the end of a frame, so the child count drops only after a
        // frame.
        Host.Frame();
        Assert.Equal(new[] { "d", "e" }, items.itemList.Select(i => ((MultiItemsSimpleText)i).text.text));
        // The sample is reused rather than replaced.
        Assert.Same(sample, items.itemList[0]);
        Assert.Equal(2, content.childCount);
        // Setup needs one value per existing item, so one value for two items throws.
        Assert.Throws<Exception>(() => items.Setup("only one"));

        // Zero items hides the sample instead of removing it.
        items.Generate(0);
        Assert.False(sample.gameObject.activeSelf);
    }

    [Fact]
    public void MultiItems_sets_up_image_and_image_text_items()
    {
        Start();
        MultiItems images = List(out MultiItemsSimpleImage image);
        image.image = image.gameObject.AddComponent<Image>();
        MultiItems pairs = List(out MultiItemsSimpleImageText pair);
        pair.image = pair.gameObject.AddComponent<Image>();
        pair.text = pair.gameObject.AddComponent<Text>();
        Sprite rex = Sprite("Rex"), max = Sprite("Max");

        images.GenerateAndSetup(rex, max);
        // Pairs are understood in either order, sprite then text or text then sprite.
        pairs.GenerateAndSetup(new object[] { rex, "Rex" }, new object[] { "Max", max });

        Assert.Equal(new[] { rex, max }, images.itemList.Select(i => ((MultiItemsSimpleImage)i).image.sprite));
        var shown = pairs.itemList.Cast<MultiItemsSimpleImageText>().Select(i => (i.image.sprite, i.text.text));
        Assert.Equal(new[] { (rex, "Rex"), (max, "Max") }, shown);
    }

    [Fact]
    public void LayoutElementDisplayer_shows_hides_resizes_and_scrolls_to_the_top()
    {
        Start();
        var list = Ui("List");
        // Spacing of 5 between the shown children.
        list.AddComponent<VerticalLayoutGroup>().spacing = 5;
        Ui("First", list.transform, 0, 30, 10);
        // Second starts hidden and Old starts shown, and Display reverses both.
        GameObject second = Ui("Second", list.transform, 0, 40, 20), old = Ui("Old", list.transform, 0, 100, 100);
        second.SetActive(false);
        var displayer = new GameObject("Displayer").AddComponent<LayoutElementDisplayer>();
        displayer.objectsToDisplay = new[] { second };
        displayer.objectsToHide = new[] { old };
        displayer.objectToResize = (RectTransform)list.transform;
        // Both makes the displayer resize the width and the height to the layout.
        displayer.resize = LayoutElementDisplayer.Resize.Both;
        displayer.scrollBar = new GameObject("Bar").AddComponent<Scrollbar>();

        displayer.Display();
        // The layout is recomputed on the next frame.
        Host.Frame();

        Assert.True(second.activeSelf);
        Assert.False(old.activeSelf);
        // The size after layout with First and Second shown and Old hidden.
        Assert.Equal(new Vector2(70, 40), displayer.objectToResize.sizeDelta);
        // The displayer moves the scrollbar to the top, value 1.
        Assert.Equal(1, displayer.scrollBar.value);
    }

    [Fact]
    public void ScrollSnap_brings_the_nearest_item_to_the_snap_point_once_released()
    {
        Start();
        // A camera tagged MainCamera, so Camera.main finds it.
        new GameObject("Camera") { tag = "MainCamera" }.AddComponent<Camera>();
        var view = Ui("View");
        var scroll = view.AddComponent<ScrollRect>();
        // The content starts at x -2.3 with items at 0, 2 and 4. That puts them at -2.3, -0.3 and
        // 1.7, so item 1 is nearest a snap point at the origin.
        scroll.content = (RectTransform)Ui("Content", view.transform, -2.3f).transform;
        var snapPoint = new GameObject("SnapPoint").transform;
        for (int i = 0; i < 3; i++)
        {
            var item = Ui("Item" + i, scroll.content, 2 * i);
            // The fields are set while the item is inactive, so the component's startup sees them
            // once the item is active.
            item.SetActive(false);
            var snap = item.AddComponent<ScrollSnap>();
            Set(snap, "scrollRect", scroll);
            Set(snap, "content", scroll.content);
            Set(snap, "itemRect", item.transform);
            Set(snap, "snapPoint", snapPoint);
            snap.snapVelocity = 1;
            snap.snapDistance = 0.15f;
            item.SetActive(true);
        }

        // While the mouse is held, the content is left where it is.
        Input.Press(KeyCode.Mouse0);
        Host.Frame();
        Assert.Equal(-2.3f, scroll.content.localPosition.x);
        Host.Step(1);
        // A second later item 1 is on the snap point: content at -2 puts it at 2 - 2 = 0.
        Assert.Equal(-2, scroll.content.localPosition.x, 3);
    }

    /// <summary>A gallery of dog items, 360 wide each, under a scroll snap; one item is set up with each parameter.</summary>
    private static HorizontalScrollSnap Gallery(params object[] parameters)
    {
        // Gallery items are dogs with body, head and hurt renderers.
        MultiItems items = List(out MultiItemsDogItem dog);
        var content = (RectTransform)dog.transform.parent;
        content.gameObject.AddComponent<HorizontalLayoutGroup>();
        ((RectTransform)dog.transform).sizeDelta = new Vector2(360, 360);
        SpriteRenderer Part(string name)
        {
            var part = new GameObject(name).AddComponent<SpriteRenderer>();
            part.transform.SetParent(dog.transform);
            return part;
        }
        (dog.body, dog.head, dog.hurt) = (Part("Body"), Part("Head"), Part("Hurt"));
        var gallery = Ui("Gallery", null, 0, 360, 360);
        content.SetParent(gallery.transform);
        gallery.AddComponent<ScrollRect>().content = content;
        var snap = gallery.AddComponent<HorizontalScrollSnap>();
        snap.infoSelected = Ui("Info").AddComponent<Text>();
        snap.multiItems = items;
        dog.scrollSnap = snap;
        items.GenerateAndSetup(parameters);
        // A frame lets the layout place the items.
        Host.Frame();
        return snap;
    }

    [Fact]
    public void HorizontalScrollSnap_snaps_a_drag_to_the_nearest_dog_and_tells_it()
    {
        Start();
        HorizontalScrollSnap snap = Gallery(new DogItem { name = "Rex" }, new DogItem { name = "Max" }, new DogItem { name = "Bob" });
        RectTransform content = snap.GetComponent<ScrollRect>().content;

        var drag = new PointerEventData();
        snap.OnBeginDrag(drag);
        // Dragging 400 left puts the items at -400, -40 and 320 from the center, so item 1 is
        // nearest, 40 away.
        content.localPosition += new Vector3(-400, 0, 0);
        snap.OnDrag(drag);
        Host.Frame();
        snap.OnEndDrag(drag);
        Host.Step(0.5f);

        Assert.Equal(-360, content.localPosition.x, 3);
        Assert.Equal("Max", snap.infoSelected.text);
        var max = (MultiItemsDogItem)snap.multiItems.itemList[1];
        // The dog snapped to shows its hurt sprite and hides its head.
        Assert.True(max.hurt.gameObject.activeSelf);
        Assert.False(max.head.gameObject.activeSelf);
    }

    [Fact]
    public void HorizontalScrollSnap_holds_a_single_item_and_tells_one_with_no_dog_as_unknown()
    {
        Start();
        // A parameter that is not a DogItem gives an item with no dog.
        HorizontalScrollSnap snap = Gallery("none");
        snap.Select(0);
        // With one item, selecting it keeps the content at 0.
        Assert.Equal(0, snap.GetComponent<ScrollRect>().content.localPosition.x);
        Assert.Equal("** ???? **", snap.infoSelected.text);
    }

    [Fact]
    public void Carousel_selects_the_item_nearest_its_target_then_a_clicked_one()
    {
        Start();
        var carousel = new GameObject("Carousel").AddComponent<Carousel>();
        var target = (RectTransform)Ui("Target").transform;
        // The content at -20 puts the items at -20, 80 and 180, so item 0 is nearest the target at
        // the origin.
        var content = Ui("Content", null, -20);
        var selected = new List<int>();
        var items = new List<CarouselItemController>();
        for (int i = 0; i < 3; i++)
        {
            var go = Ui("Item", content.transform, 100 * i);
            // The item is inactive while it is wired, and the Animator is added before the
            // controller.
            go.SetActive(false);
            go.AddComponent<Animator>();
            var item = go.AddComponent<CarouselItemController>();
            item.carouselScript = carousel;
            item.itemIndex = i;
            item.target = target;
            item.aimingSpeed = 0.1f;
            // Records the index reported by each selection event.
            item.selectedEvent += it => selected.Add(it.itemIndex);
            items.Add(item);
            go.SetActive(true);
        }

        // Two seconds let item 0 move into the selection zone.
        Host.Step(2);
        Assert.InRange(items[0].transform.position.x, -carousel.selectionZone, carousel.selectionZone);
        Assert.Equal(0, carousel.selectedItemIndex);
        // Exactly one selection event so far.
        Assert.Equal(new[] { 0 }, selected);
        Assert.True(items[0].Selected);

        // A click makes item 2 the one the carousel brings to the target.
        items[2].OnPointerClick(new PointerEventData());
        Host.Step(1);
        Assert.Equal(0, items[2].transform.position.x, 3);
        Assert.Equal(2, carousel.selectedItemIndex);
        Assert.Equal(new[] { 0, 2 }, selected);
        // Selection is exclusive, so item 0 is no longer selected.
        Assert.False(items[0].Selected);
    }

    [Fact]
    public void AnimTextValueChange_animates_the_number_to_its_target()
    {
        Start();
        var diamonds = Ui("Diamonds");
        var text = diamonds.AddComponent<Text>();
        // The starting text has a space as thousands separator, and the component is expected to
        // read it as 1250.
        text.text = "1 250";
        var anim = diamonds.AddComponent<AnimTextValueChange>();
        // A frame lets the component read the starting value.
        Host.Frame();

        anim.Add(50);
        Host.Frame();
        // One frame later the value is partway from 1250 to 1300.
        Assert.InRange(int.Parse(text.text), 1251, 1299);
        Host.Step(0.6f);
        // The final text has no separator.
        Assert.Equal("1300", text.text);

        anim.Remove(100);
        Host.Step(0.6f);
        // 1300 - 100 = 1200.
        Assert.Equal("1200", text.text);
    }
}
