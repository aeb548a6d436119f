using System;
using System.Collections.Generic;
using jQueryApi;
using jQueryApi.UI.Interactions;

namespace ZendeNex
{
    /// <summary>
    /// A drop target on a page element holding BucketItems. It is saved under its topic as one
    /// record whose thing is the bucket itself; members whose names start with an underscore belong
    /// to the page and are not saved.
    /// </summary>
    public class Bucket
    {
        public const string BucketLoadedEv = "BucketLoaded";

        /// <summary>Milliseconds an item takes to move into place.</summary>
        public static int NestSpeed = 20;

        public string MyTitle;
        public string MyMore;
        public string PageSelector;
        public string Topic;
        public bool AutoArrange = true;
        public Dictionary<string, SqlThingData> SavedThings = new Dictionary<string, SqlThingData>();

        public int _FruitPerRow = 5;
        public jQueryObject _BucketOuter;
        public OrderedDictionary<string, BucketItem> _BucketItems = new OrderedDictionary<string, BucketItem>();
        public SqlThingData _SqlData;

        private const int RowHeight = 56;

        private const string Css = @"
.BucketOuter { position: relative; height: 100%; }
.BucketOuter.BucketHover { outline: 2px dashed #A0C484; }
.BucketHead label.BucketTitle { display: block; font-weight: bold; }
.BucketHead .BucketMore { font-size: 80%; color: #555; }
.BucketItem { position: absolute; height: 50px; padding: 4px; box-sizing: border-box; overflow: hidden; font-size: 12px; cursor: move; }
";

        public void SetOptions(string pageSelect, string topic)
        {
            PageSelector = pageSelect;
            Topic = topic;
        }

        /// <summary>
        /// Builds _BucketOuter in the page element, with the title and "more" line, makes it a drop
        /// target, and shows the saved items.
        /// </summary>
        public virtual Bucket Create()
        {
            MyCss.AddStyleOnce(typeof(Bucket).FullName, Css);
            _BucketOuter = jQuery.FromHtml("<div class='BucketOuter'><div class='BucketHead'></div></div>").AppendTo(PageSelector);
            if (MyTitle != null)
                _BucketOuter.Find(".BucketHead").Append(jQuery.FromHtml("<label class='BucketTitle'/>").Append(MyTitle));
            if (!String.IsNullOrEmpty(MyMore))
                _BucketOuter.Find(".BucketHead").Append(jQuery.FromHtml("<div class='BucketMore'/>").Append(MyMore));
            _BucketOuter.Droppable(new Dictionary("hoverClass", "BucketHover", "tolerance", "pointer"), OnDrop);
            foreach (var st in SavedThings)
                AddItem(new BucketItem(this, st.Value));
            return this;
        }

        public void AddItem(BucketItem item)
        {
            item.Bucket = this;
            _BucketItems[item.Id] = item;
            item.El.AppendTo(_BucketOuter);
        }

        /// <summary>
        /// Moves the dropped item into this bucket, arranges it and saves. The save is not waited
        /// on.
        /// </summary>
        public virtual void OnDrop(jQueryEvent e, DropEvent ui)
        {
            var item = BucketItem.Of(ui.Draggable);
            if (item == null)
                return;
            if (item.Bucket != this)
            {
                item.Bucket._BucketItems.Remove(item.Id);
                AddItem(item);
            }
            new Await().AddAw(ArrangeItemsAw).AddDx(delegate(Await aw) {
                SaveAw(Await.AsyncAw);
            }).Commit();
        }

        /// <summary>
        /// Moves the items of an auto-arranged bucket into rows of _FruitPerRow below its title,
        /// taking NestSpeed ms; awp goes on when all are in place.
        /// </summary>
        public void ArrangeItemsAw(Await awp)
        {
            if (!AutoArrange || _BucketItems.Count == 0)
            {
                awp.Done();
                return;
            }
            var cell = _BucketOuter.GetWidth() / _FruitPerRow;
            var top = _BucketOuter.Find(".BucketHead").GetHeight() + 4;
            var left = 0;
            var i = 0;
            var moving = _BucketItems.Count;
            foreach (var me in _BucketItems)
            {
                var os = me.Value.Thing.OnScreen;
                os.top = top + (i / _FruitPerRow) * RowHeight;
                os.left = left + (i % _FruitPerRow) * cell;
                i++;
                me.Value.El.Animate(new Dictionary("top", os.top, "left", os.left, "width", cell - 6),
                    new Dictionary("duration", NestSpeed, "complete", (Action)delegate {
                        if (--moving == 0)
                            awp.Done();
                    }));
            }
        }

        /// <summary>Refreshes SavedThings from the items now in the bucket.</summary>
        public void PrepareForSave()
        {
            SavedThings.Clear();
            foreach (var me in _BucketItems)
                SavedThings[me.Key] = me.Value.SqlData;
        }

        public virtual void SaveAw(Await awp)
        {
            PrepareForSave();
            _SqlData = _SqlData ?? new SqlThingData().Topic(Topic);
            _SqlData.thing = this;
            SqlThings.WriteAw(awp, _SqlData);
        }

        public void Empty()
        {
            foreach (var me in _BucketItems)
                me.Value.El.Remove();
            _BucketItems.Clear();
            SavedThings.Clear();
        }

        /// <summary>
        /// Loads the record of topic, running "after-remote-load" on it, or creates a bucket of
        /// type; then runs "first-load" on it, builds it on pageSelect and gives it as Result.
        /// </summary>
        public static void LoadOrCreateAw(Await awp, Type type, string pageSelect, string topic)
        {
            new Await().AddAw(SqlThings.LoadAw, topic)
                .AddDl(delegate(Await aw) {
                    Filters.RunAw(aw, "after-remote-load", aw.Result);
                }).AddDx(delegate(Await aw) {
                    var d = (SqlThingData)aw.Result;
                    var bucket = Snsb.IsEmpty(d) ? null : (Bucket)d.thing;
                    if (bucket == null)
                        bucket = (Bucket)Activator.CreateInstance(type);
                    else
                        bucket._SqlData = d;
                    bucket.SetOptions(pageSelect, topic);
                    Filters.Run("first-load", bucket);
                    bucket.Create();
                    jQuery.Document.Trigger(BucketLoadedEv);
                    aw.Result = bucket;
                }).Commit(awp);
        }

        /// <summary>
        /// Rebuilds a plate from its options on its own element, reusing the saved plate when there
        /// is one.
        /// </summary>
        public static Bucket RestoreBucket(Bucket bucket, BucketOptions opt)
        {
            bucket = bucket ?? (Bucket)Activator.CreateInstance(opt.type);
            bucket.MyTitle = opt.title;
            bucket.MyMore = opt.more;
            bucket.SetOptions(opt.pageSelect, opt.topic);
            Filters.Run("first-load", bucket);
            return bucket.Create();
        }
    }

    public class BucketOptions
    {
        public string title;
        public string more;
        public string topic;
        public string pageSelect;
        public Type type;

        public BucketOptions(params object[] nameValuePairs)
        {
            Script.SetFields(this, nameValuePairs);
        }
    }

    /// <summary>
    /// A bucket's item: its ClipItem's Materialize() in a draggable element, with the item's
    /// OnScreen css and position.
    /// </summary>
    public class BucketItem
    {
        private static readonly Dictionary<string, BucketItem> All = new Dictionary<string, BucketItem>();
        private static int _count;

        public readonly string Id;
        public readonly SqlThingData SqlData;
        public readonly jQueryObject El;
        public Bucket Bucket;

        public BucketItem(Bucket bucket, SqlThingData sqlData)
        {
            Id = "BucketItem" + (++_count);
            All[Id] = this;
            Bucket = bucket;
            SqlData = sqlData;
            var thing = Thing;
            var dom = thing.Materialize();
            thing.OnScreen = thing.OnScreen ?? new OnScreen();
            El = jQuery.FromHtml("<div class='BucketItem'/>").Attribute("data-item", Id).Append(dom)
                .CSS(new Dictionary("position", "absolute", "top", thing.OnScreen.top, "left", thing.OnScreen.left));
            if (thing.OnScreen.css != null)
                El.CSS((Dictionary)thing.OnScreen.css);
            El.Draggable(new Dictionary("revert", "invalid", "stack", ".BucketItem"));
        }

        public ClipItem Thing
        {
            get { return (ClipItem)SqlData.thing; }
        }

        public string Text
        {
            get { return Thing.ToText(); }
        }

        public static BucketItem Of(jQueryObject el)
        {
            BucketItem item;
            return All.TryGetValue(el.GetAttribute("data-item") ?? "", out item) ? item : null;
        }
    }

    /// <summary>Something that a bucket shows: Materialize builds its element.</summary>
    public abstract class ClipItem
    {
        public string Text;
        public string Type;
        public OnScreen OnScreen;

        public abstract jQueryObject Materialize();

        public abstract string ToText();
    }

    /// <summary>Where and how an item shows: its css and position in its bucket.</summary>
    public class OnScreen
    {
        public Dictionary<string, object> css;
        public int top;
        public int left;
    }

    /// <summary>A record of the server's store: a thing kept under a topic.</summary>
    public class SqlThingData
    {
        public int id;
        public string topic;
        public object thing;
        public bool fromLocal;
        public bool unsaved;

        public SqlThingData Topic(string t)
        {
            topic = t;
            return this;
        }

        public SqlThingData Thing(object t)
        {
            thing = t;
            return this;
        }

        public SqlThingData OnScreen(OnScreen os)
        {
            ((ClipItem)thing).OnScreen = os;
            return this;
        }
    }
}
