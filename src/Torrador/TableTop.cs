/*
 * Builds and runs the main table-top bucket with three child plates and a trash bucket. The static
 * constructor sets up the plate options and reloads the page on login or logout. LoadInstanceAw
 * then injects CSS and spinners and waits for jQuery UI. It loads or creates the table top,
 * restores the plates, binds the app-wide save event and arranges every bucket. SaveAw prepares
 * the plates before the base save. MakeItSoBtn mails the first plate's items, then empties plates
 * one and three and briefly animates two images.
 */
using System;
using System.Collections.Generic;
using System.Html;
using jQueryApi;
using PnxCommon;
using ZendeNex;

namespace Torrador
{
public class TableTop : Bucket
{
    /// <summary>
    /// Set by every constructor and again to the loaded instance in LoadInstanceAw, so it holds the
    /// most recent table top created or loaded.
    /// </summary>
    public static TableTop _Instance;
    /// <summary>
    /// Built once in the static constructor and passed to RestoreBucket, which gives each plate its
    /// title, topic, page selector and ChildBucket type.
    /// </summary>
    public static BucketOptions Plate1Opt;
    public static BucketOptions Plate2Opt;
    public static BucketOptions Plate3Opt;
    /// <summary>
    /// Captured in Create from PageSelector, after base.Create has run.
    /// </summary>
    public jQueryObject _TableEl;
    public ChildBucket Plate1;
    public ChildBucket Plate2;
    public ChildBucket Plate3;
    public TrashBucket _Trash;
    public YattaBucket _Yatta;
	

    public const string BrowserSaveKey = "Plates.Saved.TableTop";
     
    /// <summary>
    /// The topic under which LoadInstanceAw loads or creates the table top.
    /// </summary>
    public const string StaticTopic = "/Pnx/TableTop";

    /// <summary>
    /// Injected once by LoadInstanceAw, keyed on the type's full name. It lays out the input,
    /// yatta, trash and plate containers and puts the plate artwork behind the content at z-index
    /// -1. It also styles the Make It So button and the minion images, and defines OffScreen, which
    /// parks elements far to the left. The two animations used after mailing are here too:
    /// aniInnerCircle spins without end in 700ms turns, and aniBobble is a 500ms bobble.
    /// </summary>
    private const string Css = @"
@font-face {
    font-family: 'VeraSe';
    src: url('/nsb/fonts/VeraSe.ttf') format('truetype');
    font-weight: normal;
    font-style: normal;
}
@font-face {
    font-family: 'Neutra2Text-Book';
    src: url('/nsb/fonts/Neutra2Text-Book.otf') format('opentype');
    font-weight: normal;
    font-style: normal;
}

@font-face {
    font-family: 'Neutra2Text-Bold';
    src: url('/nsb/fonts/Neutra2Text-Bold.otf') format('opentype');
    font-weight: bold;
    font-style: normal;
}
#Input {
    position: relative;
    width: 100%;
    height: 76px;
}
#Yatta {
    position: relative;
    width: 100%;
    height: 158px;
    border: none !important;
}
#Trash {
    position: relative;
    width: 100%;
    height: 158px;
    background: url('/nsb/base/images/Trashcan100.png') no-repeat center;
    background-size: 67px;
    opacity: .5;
    border: none !important;
}
#Plates, #Plate1, #Plate2, #Plate3 {
    display: block;
    position: relative;
    width: 100%;
    height: 350px;
}
#Plates { height: 250px; }
#Plates label.BucketTitle {
    position: relative;
    margin-top: 0;
}
#Plate1, #Plate3 {
    margin-top: -40px;
}
.InputList {
    position: absolute;
    top: 0;
    left: 0;
    right: 0;
    bottom: 0;
    font-family: Georgia;
    border: 5px solid #A0C484 !important;
    -webkit-border-radius: 8px;
    -moz-border-radius: 8px;
    border-radius: 8px;
}
div.MainPlate {
    position: absolute;
    left: 0;
    right: 0;
    bottom: -50px;
    height: 213px;
    opacity: .65;
    z-index: -1;
}
div.BucketPlate {
    position: absolute;
    left: 0;
    right: 0;
    bottom: -28px;
    height: 93px;
    opacity: .8;
    z-index: -1;
}
button.NewFruit {
    position: absolute;
    top: 0;
    right: 0;
}
.BucketOuter label {
    font-family: Neutra2Text-Book;
    line-height: 1.2;
}
.TableLoading {
    margin: 0 auto;
}
.MakeItSo {
    width: 66%;
    height: 66%;
    margin: 16%;
    font-size: 150%;
    border-radius: 8px
}
.Plate1Minion, .Plate3Minion {
    position: absolute;
    bottom: 0;
    width: 100px;
    margin-left: 50%;
    left: -60px;
}
.OffScreen {
    position: absolute;
    left: -100000px;
}

@-webkit-keyframes inner-circle {
    from { -webkit-transform:rotate(0deg); }
    to { -webkit-transform:rotate(360deg); }
}
@keyframes inner-circle {
    from { transform:rotate(0deg); }
    to { transform:rotate(360deg); }
}
.aniInnerCircle {
    -webkit-animation: inner-circle 700ms linear infinite;
    animation: inner-circle 700ms linear infinite;
}

@-webkit-keyframes bobble {
    0% {
        -webkit-transform: translate3d(0px, 0px, 0px);
    }
    25% {
        -webkit-transform: translate3d(0px, -15px, 0px);
        -webkit-animation-timing-function: ease-out;
    }
    50% {
        -webkit-transform: translate3d(0px, 0px, 100px);
        -webkit-animation-timing-function: ease-out;
    }
    75% {
        -webkit-transform: translate3d(0px, -50px, 200px);
        -webkit-animation-timing-function: ease-out;
    }
    100% {
        -webkit-transform: translate3d(0px, 0px, 0px);
    }
}
.aniBobble {
    -webkit-animation-name: bobble;
    -webkit-animation-duration: 500ms;
    x-webkit-animation-iteration-count: infinite;
}
";
    /// <summary>
    /// Runs once, before TableTop is first used. The three option sets differ only in their texts,
    /// topic and page selector.
    /// </summary>
    static TableTop()
    {
        Plate1Opt = new BucketOptions(
            "title", "stuff I feel solidly ready to take care of today",
            "more", "you can tell you're ready because when you think about doing it you feel good, no negative buzz or procrastination",
            "topic", "/Pnx/Placemat/Plate1",
            "pageSelect", "#Plate1",
            "type", typeof(ChildBucket));
        Plate2Opt = new BucketOptions(
            "title", "stuff I have to take care of but don't feel ready for whatever reason",
            "more", "all the stuff here goes into the magic vibrational tune up machine",
            "topic", "/Pnx/Placemat/Plate2",
            "pageSelect", "#Plate2",
            "type", typeof(ChildBucket));
        Plate3Opt = new BucketOptions(
            "title", "stuff that is on my plate but doesn't feel like it belongs there and I want to give away now, and let the Verse take care of it",
            "more", "",
            "topic", "/Pnx/Placemat/Plate3",
            "pageSelect", "#Plate3",
            "type", typeof(ChildBucket));
        Snsb.Defer(delegate {
            // Any login or logout clears the whole body and reloads the page, so every bucket is
            // rebuilt for the new user state.
            jQuery.Document.On("PxUserLoggedIn PxUserLoggedOut", delegate(jQueryEvent a) {
                jQuery.FromObject(Document.Body).Empty();
                BrowserUser.ReloadPage();
            });
        });
    }
    /// <summary>
    /// Sets seven fruit per row for the table top's own items.
    /// </summary>
    public TableTop()
    {
        _Instance = this;
        _FruitPerRow = 7;
    }
    /// <summary>
    /// MyTitle is set before base.Create so the base step sees it. The plate SVG goes into
    /// _BucketOuter, where div.MainPlate places it behind the content at 65% opacity. Returning
    /// this lets the loader cast the result to TableTop.
    /// </summary>
    public override Bucket Create()
    {
        MyTitle = "My Plate";
        base.Create();
        _TableEl = jQuery.Select(PageSelector);
        var MainPlate = jQuery.FromHtml(@"<div class='MainPlate'>
<svg width='100%' height='135%' viewBox='0 0 720 288'
xmlns:dc='http://purl.org/dc/elements/1.1/' xmlns:cc='http://creativecommons.org/ns#' xmlns:rdf='http://www.w3.org/1999/02/22-rdf-syntax-ns#' xmlns:svg='http://www.w3.org/2000/svg' xmlns='http://www.w3.org/2000/svg' xmlns:xlink='http://www.w3.org/1999/xlink' xmlns:sodipodi='http://sodipodi.sourceforge.net/DTD/sodipodi-0.dtd' xmlns:inkscape='http://www.inkscape.org/namespaces/inkscape' width='690' height='300' id='svg2' inkscape:label='Pozadí' version='1.1' inkscape:version='0.48.3.1 r9886' sodipodi:docname='plate_empty.svg'>
  <title id='title3776'>plate empty</title>
  <defs id='defs3'>
    <linearGradient id='linearGradient3798'>
      <stop style='stop-color:#e2e2e2;stop-opacity:1;' offset='0' id='stop3800'/>
      <stop style='stop-color:#ebebeb;stop-opacity:1;' offset='1' id='stop3802'/>
    </linearGradient>
    <linearGradient id='linearGradient3790'>
      <stop style='stop-color:#b3b3b3;stop-opacity:1;' offset='0' id='stop3792'/>
      <stop style='stop-color:#dcdcdc;stop-opacity:0.54782611;' offset='1' id='stop3794'/>
    </linearGradient>
    <linearGradient inkscape:collect='always' id='linearGradient3782'>
      <stop style='stop-color:#cccccc;stop-opacity:1;' offset='0' id='stop3784'/>
      <stop style='stop-color:#cccccc;stop-opacity:0;' offset='1' id='stop3786'/>
    </linearGradient>
    <linearGradient id='linearGradient3774'>
      <stop style='stop-color:#ffffff;stop-opacity:1;' offset='0' id='stop3776'/>
      <stop style='stop-color:#ebebeb;stop-opacity:1;' offset='1' id='stop3778'/>
    </linearGradient>
    <radialGradient inkscape:collect='always' xlink:href='#linearGradient3774' id='radialGradient3780' cx='647.45624' cy='525.38763' fx='647.45624' fy='525.38763' r='248.57143' gradientTransform='matrix(1,0,0,0.33908046,0,367.89947)' gradientUnits='userSpaceOnUse'/>
    <linearGradient inkscape:collect='always' xlink:href='#linearGradient3782' id='linearGradient3788' x1='395.36359' y1='492.00128' x2='404.70499' y2='554.39447' gradientUnits='userSpaceOnUse'/>
    <linearGradient inkscape:collect='always' xlink:href='#linearGradient3790' id='linearGradient3796' x1='699.96204' y1='600.77301' x2='319.40579' y2='529.94055' gradientUnits='userSpaceOnUse'/>
    <linearGradient inkscape:collect='always' xlink:href='#linearGradient3798' id='linearGradient3804' x1='294.10785' y1='530.11334' x2='580.68427' y2='530.11334' gradientUnits='userSpaceOnUse'/>
    <filter inkscape:collect='always' id='filter3775' x='-0.081645511' width='1.163291' y='-0.32291844' height='1.6458369' color-interpolation-filters='sRGB'>
      <feGaussianBlur inkscape:collect='always' stdDeviation='21.202799' id='feGaussianBlur3777'/>
    </filter>
  </defs>
  <sodipodi:namedview id='base' pagecolor='#ffffff' bordercolor='#666666' borderopacity='1.0' inkscape:pageopacity='0.0' inkscape:pageshadow='2' inkscape:zoom='0.98994949' inkscape:cx='289.80824' inkscape:cy='102.02547' inkscape:document-units='px' inkscape:current-layer='layer1' showgrid='false' inkscape:window-width='1680' inkscape:window-height='1006' inkscape:window-x='-3' inkscape:window-y='-3' inkscape:window-maximized='1' fit-margin-top='0.3' fit-margin-left='0.3' fit-margin-right='0.3' fit-margin-bottom='0.3'/>
  <metadata id='metadata6'>
    <rdf:RDF>
      <cc:Work rdf:about=''>
        <dc:format>image/svg+xml</dc:format>
        <dc:type rdf:resource='http://purl.org/dc/dcmitype/StillImage'/>
        <dc:title>plate empty</dc:title>
        <dc:date>05/25/2013</dc:date>
        <dc:creator>
          <cc:Agent>
            <dc:title>edited by Alex Doe</dc:title>
          </cc:Agent>
        </dc:creator>
        <dc:rights>
          <cc:Agent>
            <dc:title>PD</dc:title>
          </cc:Agent>
        </dc:rights>
        <dc:publisher>
          <cc:Agent>
            <dc:title>WPClipart</dc:title>
          </cc:Agent>
        </dc:publisher>
        <dc:subject>
          <rdf:Bag>
            <rdf:li>plate</rdf:li>
            <rdf:li>dish</rdf:li>
            <rdf:li>dinnerware</rdf:li>
            <rdf:li>empty</rdf:li>
            <rdf:li>household</rdf:li>
          </rdf:Bag>
        </dc:subject>
        <cc:license rdf:resource='http://creativecommons.org/licenses/publicdomain/'/>
      </cc:Work>
      <cc:License rdf:about='http://creativecommons.org/licenses/publicdomain/'>
        <cc:permits rdf:resource='http://creativecommons.org/ns#Reproduction'/>
        <cc:permits rdf:resource='http://creativecommons.org/ns#Distribution'/>
        <cc:permits rdf:resource='http://creativecommons.org/ns#DerivativeWorks'/>
      </cc:License>
    </rdf:RDF>
  </metadata>
  <g inkscape:label='Vrstva 1' inkscape:groupmode='layer' id='layer1' transform='translate(-96.133939,-411.30969)'>
    <g id='g3779' transform='translate(13.131983,-6.0609153)'>
      <path transform='matrix(0.85080763,0,0,1,10.072755,-15.152288)' d='m 846.50784,596.78339 c 0,43.51556 -139.52242,78.7919 -311.63205,78.7919 -172.10963,0 -311.63205,-35.27634 -311.63205,-78.7919 0,-43.51557 139.52242,-78.7919 311.63205,-78.7919 172.10963,0 311.63205,35.27633 311.63205,78.7919 z' sodipodi:ry='78.791901' sodipodi:rx='311.63205' sodipodi:cy='596.78339' sodipodi:cx='534.87579' id='path3005' style='opacity:0.85551333;color:#000000;fill:#000000;stroke:none;stroke-width:2;marker:none;visibility:visible;display:inline;overflow:visible;filter:url(#filter3775);enable-background:accumulate' sodipodi:type='arc'/>
      <path transform='matrix(1.2988506,0,0,1.2302676,-222.00328,-146.15765)' d='m 742.85713,556.64789 c 0,46.54971 -111.28922,84.28571 -248.57142,84.28571 -137.28221,0 -248.57143,-37.736 -248.57143,-84.28571 0,-46.54972 111.28922,-84.28572 248.57143,-84.28572 137.2822,0 248.57142,37.736 248.57142,84.28572 z' sodipodi:ry='84.285713' sodipodi:rx='248.57143' sodipodi:cy='556.64789' sodipodi:cx='494.28571' id='path2984' style='fill:url(#linearGradient3796);fill-opacity:1;stroke:none' sodipodi:type='arc'/>
      <path sodipodi:type='arc' style='fill:url(#radialGradient3780);fill-opacity:1;stroke:#dfdfdf;stroke-width:1.55973876;stroke-miterlimit:4;stroke-opacity:1;stroke-dasharray:none' id='path2986' sodipodi:cx='494.28571' sodipodi:cy='556.64789' sodipodi:rx='248.57143' sodipodi:ry='84.285713' d='m 742.85713,556.64789 c 0,46.54971 -111.28922,84.28571 -248.57142,84.28571 -137.28221,0 -248.57143,-37.736 -248.57143,-84.28571 0,-46.54972 111.28922,-84.28572 248.57143,-84.28572 137.2822,0 248.57142,37.736 248.57142,84.28572 z' transform='matrix(1.2988506,0,0,1.2033898,-222.00328,-136.21724)'/>
      <path transform='matrix(1.319149,0,0,2.3239736,-153.90994,-673.75237)' d='m 579.82756,530.11334 c 0,9.48416 -63.76876,17.1726 -142.4315,17.1726 -78.66275,0 -142.43151,-7.68844 -142.43151,-17.1726 0,-9.48416 63.76876,-17.17259 142.43151,-17.17259 78.66274,0 142.4315,7.68843 142.4315,17.17259 z' sodipodi:ry='17.172594' sodipodi:rx='142.4315' sodipodi:cy='530.11334' sodipodi:cx='437.39606' id='path2988' style='fill:url(#linearGradient3804);fill-opacity:1;stroke:url(#linearGradient3788);stroke-width:1.71339989;stroke-miterlimit:4;stroke-dasharray:none' sodipodi:type='arc'/>
      <path transform='matrix(1,0,0,0.97719659,242.43661,36.473647)' d='m 420.22345,513.95087 c 0,36.82086 -111.70839,66.67006 -249.50768,66.67006 -137.799279,0 -249.507671,-29.8492 -249.507671,-66.67006 0,-36.82086 111.708392,-66.67007 249.507671,-66.67007 137.79929,0 249.50768,29.84921 249.50768,66.67007 z' sodipodi:ry='66.670067' sodipodi:rx='249.50768' sodipodi:cy='513.95087' sodipodi:cx='170.71577' id='path3001' style='color:#000000;fill:none;stroke:#f2f2f2;stroke-width:2;marker:none;visibility:visible;display:inline;overflow:visible;enable-background:accumulate' sodipodi:type='arc'/>
    </g>
  </g>
</svg>
</div>").AppendTo(_BucketOuter);
        return this;
    }

    /// <summary>
    /// Order matters here. The CSS and spinners go in right away. The rest of the chain starts only
    /// once jQuery UI is present, and awp is completed through Commit.
    /// </summary>
    public static void LoadInstanceAw(Await awp)
    {
        MyCss.AddStyleOnce(typeof(TableTop).FullName, Css);
        // All four spinners carry MySpinner, so the first BucketLoadedEv removes every one of
        // them. Later events find none left to remove.
        CssSpinners.Spinner1().AppendTo("#Plates, #Plate1, #Plate2, #Plate3").AddClass("MySpinner");
        jQuery.Document.On(BucketLoadedEv, delegate(jQueryEvent a) {
            jQuery.Select(".MySpinner").Remove();
        });
        new Await().WaitDx(
            delegate() { //require jqueryui to be loaded
                // The double negation turns the window lookup into a true boolean, false when
                // either jQuery or jQuery.ui is missing.
                return (bool)Script.Literal("!!(window.jQuery && window.jQuery.ui)");
            }).AddDl(delegate(Await aw) {//LOAD MYSELF SO THAT I CAN CREATE MY BUCKETS WITH THE RIGHT TYPES (topics)
                // The table top loads first, so the next step can read it from aw.Result together
                // with its stored plate fields.
                LoadOrCreateAw(aw, typeof(TableTop), "#TableTop", StaticTopic);
            }).AddDx(delegate(Await aw) {//SET-UP MY BUCKET
                TableTop tt = (TableTop)aw.Result;
                TableTop._Instance = tt;
                // Off before On leaves only one save handler bound, the one for this tt, even if
                // loading runs more than once.
                jQuery.Document.Off("AppSaveAll.PnxBase").On("AppSaveAll.PnxBase", delegate(jQueryEvent a) {
                    tt.SaveAw(Await.AsyncAw);
                });
                // Each plate field, as loaded with the table top, is passed with its options, and
                // the result is cast to the type those options name.
                tt.Plate1 = (ChildBucket)RestoreBucket(tt.Plate1, Plate1Opt);
                tt.Plate2 = (ChildBucket)RestoreBucket(tt.Plate2, Plate2Opt);
                tt.Plate3 = (ChildBucket)RestoreBucket(tt.Plate3, Plate3Opt);
                // The trash is created fresh on each load, not restored.
                tt._Trash = (TrashBucket)new TrashBucket().Create();
                tt.MakeItSoBtn("#Yatta");
                // NestSpeed is 100 for the first arrangement of the table and all three plates. It
                // goes back to 20 only after the last arrange step, so later moves use the other
                // speed.
                new Await().AddDx(delegate(Await a) {
                    Bucket.NestSpeed = 100;
                }).AddAw(TableTop._Instance.ArrangeItemsAw)
                    .AddAw(tt.Plate1.ArrangeItemsAw)
                    .AddAw(tt.Plate2.ArrangeItemsAw)
                    .AddAw(tt.Plate3.ArrangeItemsAw)
                    .AddDx(delegate(Await a) {
                        Bucket.NestSpeed = 20;
                    })
                .Commit();
                PrefixFree.Process();
            }).Commit(awp);
    }

    /// <summary>
    /// Plate1 to Plate3 must already be set. The save handler that calls this is bound in the same
    /// setup step that restores them. The toolbar spinner wraps only the base save, and completion
    /// goes to awp.
    /// </summary>
    public override void SaveAw(Await awp)
    {
        Plate1.PrepareForSave();
        Plate2.PrepareForSave();
        Plate3.PrepareForSave();
        new Await().AddFn(PnxToolbar.Spinner, true)
            .AddDl(delegate(Await aw) { base.SaveAw(aw); })
            .AddFn(PnxToolbar.Spinner, false)
            .Commit(awp);
    }

    /// <summary>
    /// Reads the session-storage entry stored under the topic and casts it to SqlThingData.
    /// </summary>
    public static SqlThingData LoadBrowserThing(string topic)
    {
        return (SqlThingData)Storage.GetSession(topic, true);
    }

    //transfer a bucket's thing from browser to server thing data for first time save of new items on server
    public static SqlThingData TransferFromBrowser(SqlThingData onServer)
    {
        // Only thing is copied from the browser entry. The same onServer object is changed and
        // returned, and its other fields stay as they were.
        var fromBrowser = LoadBrowserThing(onServer.topic);
        onServer.thing = fromBrowser.thing;
        return onServer;
    }

    /// <summary>
    /// pageEl is anything jQuery.FromObject accepts, such as the "#Yatta" selector used at load.
    /// Each click runs one chain: login check, then build the mail, send it, confirm, and clear the
    /// plates.
    /// </summary>
    public void MakeItSoBtn(object pageEl)
    {
        var pageJq = jQuery.FromObject(pageEl);
        jQuery.FromHtml("<button class='MakeItSo' title='activate your desires'>Make It So</button>")
            .AppendTo(pageJq).Click(delegate(jQueryEvent a) {
                Dom.UnFocus();
                // sm is created once per click and handed to SendMailAw while the chain is built.
                // The send works because the earlier step fills this same object rather than
                // replacing it.
                var sm = new SendMailData();
                new Await().AddAw(Plates.PlatesFilters.LoginToContinueAw, "please login to continue")
                    .AddDx(delegate(Await aw) {
                        // A false login result shows a message and aborts, so nothing later in the
                        // chain runs and no mail is sent.
                        if (!(bool)aw.Result) {
                            Pop.Ok("You must be logged in so that we can send you an email do list and track your items.");
                            aw.Abort();
                        }
                    })
                    .AddDx(delegate(Await aw) {
                        sm.to = Project.Config.Email;
                        sm.from = "noreply@plates.example";
                        sm.subject = "Your Plate";
                        sm.content = "";
                        // PrepareForSave runs before the item count is read.
                        Plate1.PrepareForSave(); 
                        // With zero items the user is told and the chain aborts before the spinner
                        // or the send.
                        if (Plate1._BucketItems.Count < 1) {
                            Pop.Ok("Nothing on your preferred plate to do?");
                            aw.Abort();
                        } else {
                            sm.content = "<ol>";
                            // One <li> per item, its text escaped, in _BucketItems order. With
                            // items a and b the body is <ol><li>a</li>\r\n<li>b</li>\r\n</ol>.
                            foreach (var me in Plate1._BucketItems) {
                                sm.content += "<li>" + System.Net.WebUtility.HtmlEncode(me.Value.Text) + "</li>\r\n";
                            }
                            sm.content += "</ol>";
                            // The two images are added hidden by OffScreen and are revealed only
                            // after the send is confirmed. They share DoneImg for the timed
                            // cleanup below.
                            jQuery.FromHtml("<img class='DoneImg Plate1Minion OffScreen' src='/nsb/plates/images/TallEye.png'/>")
                                .AppendTo(Plate1._BucketOuter);
                            jQuery.FromHtml("<img class='DoneImg Plate3Minion OffScreen' src='/nsb/plates/images/ShortEye.png'/>")
                                .AppendTo(Plate3._BucketOuter);
                        }
                    })
                    .AddFn(Surface.SpinnerOn)
                    .AddAw(CloudMail.SendMailAw, sm)
                    .AddFn(Surface.SpinnerOff)
                    .AddAw(Pop.OkAw, String.Format("Your plate items are sent to {0}", Project.Config.Email))
                    .AddDx(delegate(Await c) {
                        //save the done items to the clipboard if on the dev end
                        if (ZendeNex.Snsb.MasterId == "PX6") {
                            // Items from plates one and three are copied to the clipboard before
                            // the plates are emptied below. This runs only when MasterId matches
                            // the checked value.
                            foreach (var me in Plate1._BucketItems) {
                                Clipboard.Instance.AddItem(me.Value.SqlData);
                            }
                            foreach (var me in Plate3._BucketItems) {
                                Clipboard.Instance.AddItem(me.Value.SqlData);
                            }
                            Clipboard.ClipboardOpen();
                            Clipboard.Instance.Cleanup(null);
                            Clipboard.ClipboardClose();
                        }
                        // Plates one and three are cleared and a save is triggered, while plate
                        // two keeps its items.
                        Plate1.Empty();
                        Plate3.Empty();
                        jQuery.Document.Trigger("AppSaveAll.PnxBase");
                        // The images become visible and start animating. After 1400ms the
                        // animation classes are removed from every DoneImg, but the images stay.
                        // With these numbers the 500ms bobble has ended long before then, while
                        // the 700ms spin has made two turns.
                        jQuery.Select(".Plate1Minion").RemoveClass("OffScreen").AddClass("aniBobble");
                        jQuery.Select(".Plate3Minion").RemoveClass("OffScreen").AddClass("aniInnerCircle");
                        Snsb.Defer(delegate {
                            jQuery.Select(".DoneImg").RemoveClass("aniBobble aniInnerCircle");
                        }, 1400);
                    }).Commit();
            });
    }
}
}
