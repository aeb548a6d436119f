/*
 * Three Bucket subclasses each adjust the inherited bucket behaviour through constructor settings
 * and overrides of Create, SaveAw and OnDrop. Each Create override calls base.Create first and
 * then appends an inline SVG drawing to _BucketOuter. Each SaveAw override raises the
 * document-wide "AppSaveAll.PnxBase" jQuery event and then calls Done on the passed Await, so
 * whoever waits on the save continues once the event handlers have run. YattaBucket and
 * TrashBucket call Empty before raising that event, and YattaBucket also schedules timed CSS class
 * changes on every .BucketItem element in the page.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using jQueryApi;
using jQueryApi.UI.Widgets;
using ZendeNex;


namespace Torrador
{
    /// <summary>
    /// Bucket variant drawn as a plate. Its save only raises the global save event, and its drops
    /// shrink and remove any .DoneImg markers inside it.
    /// </summary>
    public class ChildBucket : Bucket
    {
        /// <summary>
        /// Only changes the inherited per-row setting. Everything else comes from the Bucket base
        /// constructor.
        /// </summary>
        public ChildBucket()
        {
            // Overrides the inherited _FruitPerRow value with 3 for this subclass. Other
            // subclasses here leave it at whatever Bucket sets.
            _FruitPerRow = 3;
        }

        /// <summary>
        /// Unlike YattaBucket and TrashBucket, this save does not call Empty, so it leaves the
        /// bucket's contents as they are.
        /// </summary>
        public override void SaveAw(Await awp)
        {
            // jQuery's Trigger runs bound handlers synchronously, so every "AppSaveAll.PnxBase"
            // handler has finished before the next line signals completion.
            jQuery.Document.Trigger("AppSaveAll.PnxBase");
            // Done is called unconditionally after the trigger. No failure path reaches the Await
            // from here, even if a handler misbehaves.
            awp.Done();
        }

        /// <summary>
        /// Builds the bucket through the base class, then adds the plate artwork. Returns this so
        /// the call can be chained like the base Create.
        /// </summary>
        public override Bucket Create()
        {
            // Runs before the SVG is appended, so the markup is added to whatever _BucketOuter
            // holds after base setup, after any content the base placed there.
            base.Create();
            // Parses a fixed inline SVG of a plate, with gradient fills, a Gaussian-blur shadow
            // and several stacked ellipse paths, inside a div with class BucketPlate. The svg is
            // sized at 100% width and 135% height of its container against a 720 by 288 viewBox.
            // The gradient and filter ids inside it are referenced by url(#...) in the same
            // markup.
            jQuery.FromHtml("<div class='BucketPlate'>"
 + "<svg width='100%' height='135%' viewBox='0 0 720 288'"
+ "\r\nxmlns:dc='http://purl.org/dc/elements/1.1/' xmlns:cc='http://creativecommons.org/ns#' xmlns:rdf='http://www.w3.org/1999/02/22-rdf-syntax-ns#' xmlns:svg='http://www.w3.org/2000/svg' xmlns='http://www.w3.org/2000/svg' xmlns:xlink='http://www.w3.org/1999/xlink' xmlns:sodipodi='http://sodipodi.sourceforge.net/DTD/sodipodi-0.dtd' xmlns:inkscape='http://www.inkscape.org/namespaces/inkscape' width='690' height='300' id='svg2' inkscape:label='Pozadí' version='1.1' inkscape:version='0.48.3.1 r9886' sodipodi:docname='plate_empty.svg'>"
+  "<title id='title3776'>plate empty</title>"
  + "<defs id='defs3'>"
    +"<linearGradient id='linearGradient3798'>"
      +"<stop style='stop-color:#e2e2e2;stop-opacity:1;' offset='0' id='stop3800' />"
      +"<stop style='stop-color:#ebebeb;stop-opacity:1;' offset='1' id='stop3802' />"
    +"</linearGradient>" 
    +"<linearGradient id='linearGradient3790'>"
      +"<stop style='stop-color:#b3b3b3;stop-opacity:1;' offset='0' id='stop3792' />"
      +"<stop style='stop-color:#dcdcdc;stop-opacity:0.54782611;' offset='1' id='stop3794' />"
    +"</linearGradient>" 
    +"<linearGradient inkscape:collect='always' id='linearGradient3782'>"
      +"<stop style='stop-color:#cccccc;stop-opacity:1;' offset='0' id='stop3784' />"
      +"<stop style='stop-color:#cccccc;stop-opacity:0;' offset='1' id='stop3786' />"
    +"</linearGradient>" 
    +"<linearGradient id='linearGradient3774'>"
      +"<stop style='stop-color:#ffffff;stop-opacity:1;' offset='0' id='stop3776' />"
      +"<stop style='stop-color:#ebebeb;stop-opacity:1;' offset='1' id='stop3778' />"
    +"</linearGradient>" 
    +"<radialGradient inkscape:collect='always' xlink:href='#linearGradient3774' id='radialGradient3780' cx='647.45624' cy='525.38763' fx='647.45624' fy='525.38763' r='248.57143' gradientTransform='matrix(1,0,0,0.33908046,0,367.89947)' gradientUnits='userSpaceOnUse' />"
    +"<linearGradient inkscape:collect='always' xlink:href='#linearGradient3782' id='linearGradient3788' x1='395.36359' y1='492.00128' x2='404.70499' y2='554.39447' gradientUnits='userSpaceOnUse' />"
    +"<linearGradient inkscape:collect='always' xlink:href='#linearGradient3790' id='linearGradient3796' x1='699.96204' y1='600.77301' x2='319.40579' y2='529.94055' gradientUnits='userSpaceOnUse' />"
    +"<linearGradient inkscape:collect='always' xlink:href='#linearGradient3798' id='linearGradient3804' x1='294.10785' y1='530.11334' x2='580.68427' y2='530.11334' gradientUnits='userSpaceOnUse' />"
    +"<filter inkscape:collect='always' id='filter3775' x='-0.081645511' width='1.163291' y='-0.32291844' height='1.6458369' color-interpolation-filters='sRGB'>"
      +"<feGaussianBlur inkscape:collect='always' stdDeviation='21.202799' id='feGaussianBlur3777' />"
    +"</filter>"   
  +"</defs>"
  +"<sodipodi:namedview id='base' pagecolor='#ffffff' bordercolor='#666666' borderopacity='1.0' inkscape:pageopacity='0.0' inkscape:pageshadow='2' inkscape:zoom='0.98994949' inkscape:cx='289.80824' inkscape:cy='102.02547' inkscape:document-units='px' inkscape:current-layer='layer1' showgrid='false' inkscape:window-width='1680' inkscape:window-height='1006' inkscape:window-x='-3' inkscape:window-y='-3' inkscape:window-maximized='1' fit-margin-top='0.3' fit-margin-left='0.3' fit-margin-right='0.3' fit-margin-bottom='0.3' />"
  +"<metadata id='metadata6'>"
    +"<rdf:RDF>"
      +"<cc:Work rdf:about=''>"
        +"<dc:format>image/svg+xml</dc:format>"
        +"<dc:type rdf:resource='http://purl.org/dc/dcmitype/StillImage' />"
        +"<dc:title>plate empty</dc:title>"
        +"<dc:date>05/25/2013</dc:date>"
        +"<dc:creator>"
          +"<cc:Agent>"
            +"<dc:title>edited by Dana Rowe</dc:title>"
          +"</cc:Agent>"
        +"</dc:creator>"
        +"<dc:rights>"
          +"<cc:Agent>"
            +"<dc:title>PD</dc:title>"
          +"</cc:Agent>"
        +"</dc:rights>"
        +"<dc:publisher>"
          +"<cc:Agent>"
            +"<dc:title>WPClipart</dc:title>"
          +"</cc:Agent>"
        +"</dc:publisher>"
        +"<dc:subject>"
          +"<rdf:Bag>"
            +"<rdf:li>plate</rdf:li>"
            +"<rdf:li>dish</rdf:li>"
            +"<rdf:li>dinnerware</rdf:li>"
            +"<rdf:li>empty</rdf:li>"
            +"<rdf:li>household</rdf:li>"
          +"</rdf:Bag>"
        +"</dc:subject>"
        +"<cc:license rdf:resource='http://creativecommons.org/licenses/publicdomain/' />"
      +"</cc:Work>"
      +"<cc:License rdf:about='http://creativecommons.org/licenses/publicdomain/'>"
        +"<cc:permits rdf:resource='http://creativecommons.org/ns#Reproduction' />"
        +"<cc:permits rdf:resource='http://creativecommons.org/ns#Distribution' />"
        +"<cc:permits rdf:resource='http://creativecommons.org/ns#DerivativeWorks' />"
      +"</cc:License>"
    +"</rdf:RDF>"
  +"</metadata>"
  +"<g inkscape:label='Vrstva 1' inkscape:groupmode='layer' id='layer1' transform='translate(-96.133939,-411.30969)'>"
    +"<g id='g3779' transform='translate(13.131983,-6.0609153)'>"
      +"<path transform='matrix(0.85080763,0,0,1,10.072755,-15.152288)' d='m 846.50784,596.78339 c 0,43.51556 -139.52242,78.7919 -311.63205,78.7919 -172.10963,0 -311.63205,-35.27634 -311.63205,-78.7919 0,-43.51557 139.52242,-78.7919 311.63205,-78.7919 172.10963,0 311.63205,35.27633 311.63205,78.7919 z' sodipodi:ry='78.791901' sodipodi:rx='311.63205' sodipodi:cy='596.78339' sodipodi:cx='534.87579' id='path3005' style='opacity:0.85551333;color:#000000;fill:#000000;stroke:none;stroke-width:2;marker:none;visibility:visible;display:inline;overflow:visible;filter:url(#filter3775);enable-background:accumulate' sodipodi:type='arc' />"
      +"<path transform='matrix(1.2988506,0,0,1.2302676,-222.00328,-146.15765)' d='m 742.85713,556.64789 c 0,46.54971 -111.28922,84.28571 -248.57142,84.28571 -137.28221,0 -248.57143,-37.736 -248.57143,-84.28571 0,-46.54972 111.28922,-84.28572 248.57143,-84.28572 137.2822,0 248.57142,37.736 248.57142,84.28572 z' sodipodi:ry='84.285713' sodipodi:rx='248.57143' sodipodi:cy='556.64789' sodipodi:cx='494.28571' id='path2984' style='fill:url(#linearGradient3796);fill-opacity:1;stroke:none' sodipodi:type='arc' />"
      +"<path sodipodi:type='arc' style='fill:url(#radialGradient3780);fill-opacity:1;stroke:#dfdfdf;stroke-width:1.55973876;stroke-miterlimit:4;stroke-opacity:1;stroke-dasharray:none' id='path2986' sodipodi:cx='494.28571' sodipodi:cy='556.64789' sodipodi:rx='248.57143' sodipodi:ry='84.285713' d='m 742.85713,556.64789 c 0,46.54971 -111.28922,84.28571 -248.57142,84.28571 -137.28221,0 -248.57143,-37.736 -248.57143,-84.28571 0,-46.54972 111.28922,-84.28572 248.57143,-84.28572 137.2822,0 248.57142,37.736 248.57142,84.28572 z' transform='matrix(1.2988506,0,0,1.2033898,-222.00328,-136.21724)' />"
      +"<path transform='matrix(1.319149,0,0,2.3239736,-153.90994,-673.75237)' d='m 579.82756,530.11334 c 0,9.48416 -63.76876,17.1726 -142.4315,17.1726 -78.66275,0 -142.43151,-7.68844 -142.43151,-17.1726 0,-9.48416 63.76876,-17.17259 142.43151,-17.17259 78.66274,0 142.4315,7.68843 142.4315,17.17259 z' sodipodi:ry='17.172594' sodipodi:rx='142.4315' sodipodi:cy='530.11334' sodipodi:cx='437.39606' id='path2988' style='fill:url(#linearGradient3804);fill-opacity:1;stroke:url(#linearGradient3788);stroke-width:1.71339989;stroke-miterlimit:4;stroke-dasharray:none' sodipodi:type='arc' />"
      +"<path transform='matrix(1,0,0,0.97719659,242.43661,36.473647)' d='m 420.22345,513.95087 c 0,36.82086 -111.70839,66.67006 -249.50768,66.67006 -137.799279,0 -249.507671,-29.8492 -249.507671,-66.67006 0,-36.82086 111.708392,-66.67007 249.507671,-66.67007 137.79929,0 249.50768,29.84921 249.50768,66.67007 z' sodipodi:ry='66.670067' sodipodi:rx='249.50768' sodipodi:cy='513.95087' sodipodi:cx='170.71577' id='path3001' style='color:#000000;fill:none;stroke:#f2f2f2;stroke-width:2;marker:none;visibility:visible;display:inline;overflow:visible;enable-background:accumulate' sodipodi:type='arc' />"
    +"</g>"
  +"</g>"
+"</svg>"
+"</div>"
).AppendTo(this._BucketOuter);
            // Returning the same instance lets callers keep working with the bucket after Create,
            // matching the Bucket return type.
            return this;
        }

        /// <summary>
        /// Starts the shrink-away of the completion markers and then defers to the base drop
        /// handling straight away, without waiting for the animation to end.
        /// </summary>
        public override void OnDrop(jQueryEvent e, jQueryApi.UI.Interactions.DropEvent ui)
        {

            // Animates every .DoneImg element inside this bucket down to 1 by 1 pixel. No duration
            // is given, so jQuery's default animation speed applies. If there are no .DoneImg
            // elements, nothing animates and the complete callback never fires.
            this._BucketOuter.Find(".DoneImg").Animate(new Dictionary(
                "width", 1,
                "height", 1
            ), new Dictionary(
                "complete", (Action) delegate() {
                    // jQuery calls complete once per animated element, and each call re-queries
                    // and removes all current .DoneImg elements. With three markers, the first
                    // completion removes all three and the later calls find nothing.
                    this._BucketOuter.Find(".DoneImg").Remove();
            }
            ));
            // Called synchronously after the animation is queued, so the base drop logic runs
            // while the markers are still visible and shrinking.
            base.OnDrop(e, ui);
        }
    }


    /// <summary>
    /// Bucket shown as a swirl labelled "Yatta!!!". Its save empties the bucket, raises the global
    /// save event and plays a short animation on every bucket item in the page.
    /// </summary>
    public class YattaBucket : Bucket
    {
        /// <summary>
        /// Configures the bucket with its selector and path through SetOptions and turns off
        /// automatic arrangement.
        /// </summary>
        public YattaBucket()
        {
            // The first argument has the form of a jQuery id selector and the second a
            // site-relative path. How they are used is decided by the base SetOptions.
            this.SetOptions("#Yatta", "/Pnx/Placemat/Yatta");
            // Turns off the inherited AutoArrange flag for this bucket. TrashBucket does the same,
            // while ChildBucket leaves it untouched.
            this.AutoArrange = false;
        }

        /// <summary>
        /// Same pattern as ChildBucket.Create: base setup first, then artwork, then a hover title,
        /// returning this.
        /// </summary>
        public override Bucket Create()
        {
            // Must come before the append below, so the SVG lands in _BucketOuter as it stands
            // after base setup.
            base.Create();
            // A verbatim string holds a swirl made of one path reused eight times through <use>
            // rotations, a ring of twenty-four rotated copies of a second path, and a text
            // element. Single quotes inside it avoid escaping in the @ string. The svg fills its
            // container against a -30 -50 320 320 viewBox.
            jQuery.FromHtml(@"
<svg width='100%' height='100%' viewBox='-30 -50 320 320' xmlns:dc='http://purl.org/dc/elements/1.1/' xmlns:cc='http://creativecommons.org/ns#' xmlns:rdf='http://www.w3.org/1999/02/22-rdf-syntax-ns#' xmlns:svg='http://www.w3.org/2000/svg' xmlns='http://www.w3.org/2000/svg' xmlns:xlink='http://www.w3.org/1999/xlink' xmlns:sodipodi='http://sodipodi.sourceforge.net/DTD/sodipodi-0.dtd' xmlns:inkscape='http://www.inkscape.org/namespaces/inkscape' version='1.0' width='259.81708' height='212.40178' id='svg8754' style='enable-background:new' inkscape:version='0.48.4 r9939' sodipodi:docname='Blue_Vortex_clip_art.svg'>
<metadata id='metadata61'>
<rdf:RDF>
<cc:Work rdf:about=''>
<dc:format>image/svg+xml</dc:format>
<dc:type rdf:resource='http://purl.org/dc/dcmitype/StillImage' />
</cc:Work>
</rdf:RDF>
</metadata>
<sodipodi:namedview pagecolor='#ffffff' bordercolor='#666666' borderopacity='1' objecttolerance='10' gridtolerance='10' guidetolerance='10' inkscape:pageopacity='0' inkscape:pageshadow='2' inkscape:window-width='2486' inkscape:window-height='1418' id='namedview59' showgrid='false' inkscape:zoom='1.1007744' inkscape:cx='-11.809867' inkscape:cy='106.20089' inkscape:window-x='-8' inkscape:window-y='-8' inkscape:window-maximized='1' inkscape:current-layer='svg8754' />
<defs id='defs8756'>
<linearGradient id='linearGradient3215'>
<stop id='stop3217' style='stop-color:#ffffff;stop-opacity:1' offset='0' />
<stop id='stop3219' style='stop-color:#ffffff;stop-opacity:0' offset='1' />
</linearGradient>
<linearGradient id='linearGradient3819'>
<stop id='stop3821' style='stop-color:#0d99ff;stop-opacity:1' offset='0' />
<stop id='stop3823' style='stop-color:#0079c1;stop-opacity:1' offset='0.26613733' />
<stop id='stop3825' style='stop-color:#ffffff;stop-opacity:0' offset='1' />
</linearGradient>
<filter id='filter3666'>
<feBlend inkscape:collect='always' mode='multiply' in2='BackgroundImage' id='feBlend3668' />
</filter>
<radialGradient cx='2564.4341' cy='267.4379' r='131.46156' fx='2569.6763' fy='310.05957' id='radialGradient2437' xlink:href='#linearGradient3819' gradientUnits='userSpaceOnUse' gradientTransform='matrix(-0.8012507,-5.1265803e-8,-1.4989982e-8,-1.098339,2184.9059,565.59222)' />
<linearGradient x1='224.98035' y1='33.837303' x2='271.13824' y2='79.74987' id='linearGradient2506' xlink:href='#linearGradient3215' gradientUnits='userSpaceOnUse' gradientTransform='matrix(0.999759,-0.1306157,0.1306157,0.999759,-24.722344,27.509206)' />
</defs>
<g transform='matrix(0.361417,0.2223009,-0.2223009,0.361417,-115.42066,35.31938)' id='g3949'>
<use transform='matrix(1.149205,0,0,1.149205,-86.538874,21.667847)' id='use3951' x='0' y='0' width='405.05228' height='313.37378' xlink:href='#swirl' />
</g>
<rect width='450.64154' height='368.40176' x='-95.412247' y='-78' id='rect3612' style='opacity:1;fill:#ffffff;fill-opacity:1;stroke:none;stroke-opacity:0.51336897' />
<g transform='translate(-450.09147,264.8271)' id='layer1'>
<g transform='matrix(0,-1.5963117,1.5963117,0,-27.974817,31.334896)' id='swirl'>
<path d='M 151.07329,398.56806 C 166.20842,285.24391 51.806188,318.10286 0.49502313,399.77713 C 27.197191,205.1425 227.59394,329.1348 151.07329,398.56806 z' id='path2596' style='fill:url(#radialGradient2437);fill-opacity:1;stroke:none;stroke-width:0.61413831;stroke-miterlimit:4;stroke-dasharray:none;stroke-opacity:0.2245989' />
<use transform='matrix(0.7071068,0.7071068,-0.7071068,0.7071068,304.16456,27.406256)' id='use2602' x='0' y='0' width='396.78284' height='368.40176' xlink:href='#path2596' />
<use transform='matrix(0,1,-1,0,499.86224,261.8622)' id='use2604' x='0' y='0' width='396.78284' height='368.40176' xlink:href='#path2596' />
<use transform='matrix(-0.7071068,0.7071068,-0.7071068,-0.7071068,472.45592,566.02675)' id='use2606' x='0' y='0' width='396.78284' height='368.40176' xlink:href='#path2596' />
<use transform='matrix(-1,0,0,-1,238.00003,761.72445)' id='use2608' x='0' y='0' width='396.78284' height='368.40176' xlink:href='#path2596' />
<use transform='matrix(-0.7071068,-0.7071068,0.7071068,-0.7071068,-66.164538,734.31812)' id='use2610' x='0' y='0' width='396.78284' height='368.40176' xlink:href='#path2596' />
<use transform='matrix(0,-1,1,0,-261.8622,499.86224)' id='use2612' x='0' y='0' width='396.78284' height='368.40176' xlink:href='#path2596' />
<use transform='matrix(0.7071068,-0.7071068,0.7071068,0.7071068,-234.45595,195.69767)' id='use2614' x='0' y='0' width='396.78284' height='368.40176' xlink:href='#path2596' />
</g>
</g>
<g transform='matrix(0.1914489,-0.714497,0.714497,0.1914489,133.63509,551.36087)' id='layer2' style='filter:url(#filter3666)'>
<use transform='matrix(1.149205,0,0,1.149205,-86.538874,21.667847)' id='use3663' style='opacity:1' x='0' y='0' width='405.05228' height='313.37378' xlink:href='#swirl' />
</g>
<g transform='matrix(0.4222094,0.2596931,-0.2596931,0.4222094,-156.68642,23.396752)' id='g3410' style='filter:url(#filter3666)'>
<use transform='matrix(1.149205,0,0,1.149205,-86.538874,21.667847)' id='use3412' x='0' y='0' width='405.05228' height='313.37378' xlink:href='#swirl' />
</g>
<g transform='matrix(0.2437674,0.3784818,-0.3784818,0.2437674,-72.270642,-74.163145)' id='g2567' style='filter:url(#filter3666)'>
<use transform='matrix(1.149205,0,0,1.149205,-86.538874,21.667847)' id='use2569' x='0' y='0' width='405.05228' height='313.37378' xlink:href='#swirl' />
</g>
<g transform='matrix(1.0935126,0,0,1.0935126,-105.19668,-93.257745)' id='g2629'>
<path d='M 256.76713,78.226338 C 236.44356,42.200333 152.94839,0.539825 118.02547,19.17926 L 71.232874,53.950587 C 161.14872,7.624246 237.71997,51.754588 256.76713,78.226338 z' id='path2579' style='opacity:0.98999999;fill:url(#linearGradient2506);fill-opacity:1;enable-background:new' />
<use transform='matrix(0.9659258,0.258819,-0.258819,0.9659258,54.534998,-49.430905)' id='use2583' x='0' y='0' width='396.78284' height='368.40176' xlink:href='#path2579' />
<use transform='matrix(0.8660254,0.4999999,-0.4999999,0.8660254,120.00542,-83.062797)' id='use2587' x='0' y='0' width='396.78284' height='368.40176' xlink:href='#path2579' />
<use transform='matrix(0.7071068,0.7071067,-0.7071067,0.7071068,191.94957,-98.603718)' id='use2589' x='0' y='0' width='396.78284' height='368.40176' xlink:href='#path2579' />
<use transform='matrix(0.5,0.8660254,-0.8660254,0.5,265.46456,-94.994579)' id='use2591' x='0' y='0' width='396.78284' height='368.40176' xlink:href='#path2579' />
<use transform='matrix(0.2588191,0.9659258,-0.9659258,0.2588191,335.54048,-72.481338)' id='use2593' x='0' y='0' width='396.78284' height='368.40176' xlink:href='#path2579' />
<use transform='matrix(3.6761578e-8,1,-1,3.6761578e-8,397.40177,-32.598235)' id='use2595' x='0' y='0' width='396.78284' height='368.40176' xlink:href='#path2579' />
<use transform='matrix(-0.258819,0.9659258,-0.9659258,-0.258819,446.83267,21.936763)' id='use2597' x='0' y='0' width='396.78284' height='368.40176' xlink:href='#path2579' />
<use transform='matrix(-0.4999999,0.8660254,-0.8660254,-0.4999999,480.46456,87.407186)' id='use2599' x='0' y='0' width='396.78284' height='368.40176' xlink:href='#path2579' />
<use transform='matrix(-0.7071067,0.7071068,-0.7071068,-0.7071067,496.00548,159.35133)' id='use2601' x='0' y='0' width='396.78284' height='368.40176' xlink:href='#path2579' />
<use transform='matrix(-0.8660254,0.5,-0.5,-0.8660254,492.39634,232.86633)' id='use2603' x='0' y='0' width='396.78284' height='368.40176' xlink:href='#path2579' />
<use transform='matrix(-0.9659258,0.2588191,-0.2588191,-0.9659258,469.8831,302.94225)' id='use2605' x='0' y='0' width='396.78284' height='368.40176' xlink:href='#path2579' />
<use transform='matrix(-1,3.6761578e-8,-3.6761578e-8,-1,430,364.80353)' id='use2607' x='0' y='0' width='396.78284' height='368.40176' xlink:href='#path2579' />
<use transform='matrix(-0.9659258,-0.258819,0.258819,-0.9659258,375.465,414.23444)' id='use2609' x='0' y='0' width='396.78284' height='368.40176' xlink:href='#path2579' />
<use transform='matrix(-0.8660254,-0.4999999,0.4999999,-0.8660254,309.99458,447.86633)' id='use2611' x='0' y='0' width='396.78284' height='368.40176' xlink:href='#path2579' />
<use transform='matrix(-0.7071068,-0.7071067,0.7071067,-0.7071068,238.05043,463.40725)' id='use2613' x='0' y='0' width='396.78284' height='368.40176' xlink:href='#path2579' />
<use transform='matrix(-0.5,-0.8660254,0.8660254,-0.5,164.53544,459.79811)' id='use2615' x='0' y='0' width='396.78284' height='368.40176' xlink:href='#path2579' />
<use transform='matrix(-0.2588191,-0.9659258,0.9659258,-0.2588191,94.45952,437.28487)' id='use2617' x='0' y='0' width='396.78284' height='368.40176' xlink:href='#path2579' />
<use transform='matrix(-3.6761578e-8,-1,1,-3.6761578e-8,32.598235,397.40177)' id='use2619' x='0' y='0' width='396.78284' height='368.40176' xlink:href='#path2579' />
<use transform='matrix(0.258819,-0.9659258,0.9659258,0.258819,-16.83267,342.86677)' id='use2621' x='0' y='0' width='396.78284' height='368.40176' xlink:href='#path2579' />
<use transform='matrix(0.4999999,-0.8660254,0.8660254,0.4999999,-50.464562,277.39634)' id='use2623' x='0' y='0' width='396.78284' height='368.40176' xlink:href='#path2579' />
<use transform='matrix(0.7071067,-0.7071068,0.7071068,0.7071067,-66.005483,205.4522)' id='use2625' x='0' y='0' width='396.78284' height='368.40176' xlink:href='#path2579' />
<use transform='matrix(0.8660254,-0.5,0.5,0.8660254,-62.396344,131.9372)' id='use2627' x='0' y='0' width='396.78284' height='368.40176' xlink:href='#path2579' />
<use transform='matrix(0.9659258,-0.2588191,0.2588191,0.9659258,-39.883103,61.861285)' id='use2585' x='0' y='0' width='396.78284' height='368.40176' xlink:href='#path2579' />
</g>
<text xml:space='preserve' style='font-size:82.43623352000000200px;font-style:normal;font-variant:normal;font-weight:normal;font-stretch:normal;text-align:start;line-height:125%;letter-spacing:0;word-spacing:0;writing-mode:lr-tb;text-anchor:start;fill:#d5e7ff;fill-opacity:1;stroke:#2b1100;stroke-width:3.79999998999999990;font-family:AR BLANCA;-inkscape-font-specification:AR BLANCA;stroke-miterlimit:4;stroke-dasharray:none' x='-34.159893' y='120.83683' id='text3038' sodipodi:linespacing='125%' transform='scale(0.87251706,1.1461094)'><tspan sodipodi:role='line' id='tspan3040' x='-34.159893' y='120.83683' style='stroke-width:3.79999998999999990;stroke-miterlimit:4;stroke-dasharray:none;fill:#d5e7ff;fill-opacity:1'>Yatta!!!</tspan></text>
</svg>
").AppendTo(this._BucketOuter);
            // Sets the native title attribute on the outer element, so the browser shows this text
            // as a tooltip when the pointer rests on the bucket.
            this._BucketOuter.Attribute("title", "I did it! - drag here when done");
            // Returns the same instance so the result can be used wherever a Bucket is expected.
            return this;
        }

        /// <summary>
        /// Calls Done synchronously at the end, so the awaiting caller resumes immediately. The
        /// deferred class changes scheduled here play out afterwards, over roughly 1.6 seconds.
        /// </summary>
        public override void SaveAw(Await awp)
        {   
            // Empty is inherited and runs before the save event is raised, so any
            // "AppSaveAll.PnxBase" handler runs after it.
            Empty();
            // Handlers run synchronously inside Trigger, before the animation classes are touched
            // below.
            jQuery.Document.Trigger("AppSaveAll.PnxBase");
            // Selects every .BucketItem in the whole document, not only those in this bucket, and
            // adds aniBobble to all of them at once.
            jQuery.Select(".BucketItem").AddClass("aniBobble");
            // First deferred step, scheduled for 600 ms after the save. It takes aniBobble off
            // again so a later save can add it afresh.
            Snsb.Defer(() =>
            {
                // Queries the document again at run time, so it also reaches .BucketItem elements
                // created within the 600 ms.
                jQuery.Select(".BucketItem").RemoveClass("aniBobble");
            }, 600);
            // Second deferred step, also scheduled for 600 ms. Whether it runs before or after the
            // removal above depends on how Snsb.Defer orders callbacks with equal delays.
            Snsb.Defer(() =>
            {
                // Starts the second effect by adding aniInnerCircle to every .BucketItem in the
                // document.
                jQuery.Select(".BucketItem").AddClass("aniInnerCircle");
                // Nested defer, so the delay counts from when the class was added. Traced: added
                // at about 600 ms and removed at about 1600 ms after SaveAw ran.
                Snsb.Defer(() =>
                {
                    // Removing the class lets the next save add aniInnerCircle again and replay
                    // the effect.
                    jQuery.Select(".BucketItem").RemoveClass("aniInnerCircle");
                }, 1000);
            }, 600);
            // Reached without waiting for any deferred step, so the Await is done while the items
            // are still animating.
            awp.Done();
        }

    }

    /// <summary>
    /// Bucket with no artwork override that discards its contents on save. It uses the inherited
    /// Create and OnDrop unchanged.
    /// </summary>
    public class TrashBucket : Bucket
    {
        /// <summary>
        /// Same setup shape as YattaBucket, with a different selector and path and automatic
        /// arrangement off.
        /// </summary>
        public TrashBucket()
        {
            // Passes an id-style selector and a site-relative path to the inherited SetOptions,
            // which decides what they are used for.
            this.SetOptions("#Trash", "/Pnx/Placemat/Trash");
            // Leaves items where they are dropped rather than letting the base class arrange them.
            this.AutoArrange = false;
        }

        /// <summary>
        /// Same order as YattaBucket.SaveAw without the animations: empty, raise the save event,
        /// signal completion.
        /// </summary>
        public override void SaveAw(Await awp)
        {
            // Runs before the global save event, so save handlers run after Empty has been applied
            // to this bucket.
            Empty();
            // Raises the document-wide save event. Its handlers complete synchronously inside
            // Trigger.
            jQuery.Document.Trigger("AppSaveAll.PnxBase");
            // Signals the caller as soon as the event handlers have returned. No error is passed
            // on through the Await.
            awp.Done();
        }
    }

}
