/*
 * Lays numbered lines of text along concentric arcs on a canvas, shrinking the font until every
 * line fits, and starts the page that hosts it. Write runs repeated deferred attempts that clear
 * the canvas and call DrawTextAlongArc one row at a time. Each call reports how many words fit and
 * leaves the next start angle in the shared TextArcOptions object. Main waits for the document and
 * creates the input only after the TableTop instance has loaded.
 */
using System;
using System.Collections.Generic;
using System.Html.Media.Graphics;
using NsbMath;
using ZendeNex;
using System.Runtime.CompilerServices;
using System.Html;
using jQueryApi;
using PnxBase;
using PnxCommon;
using Plates;
using Project;

namespace Torrador
{
    public class WriteFruit
    {
        public static void Write(Ctx ctx, List<String> lines, Fruit fruit)
        {
            // Starts from the fruit's stored size, or 60 when it has none (Script.Value falls back
            // on a falsy value); line height tracks font size.
            var fontSize = Script.Value(fruit.FontSize, 60);
            var lineHeight = fontSize;
            int charCount = 0;
            bool someLeft = false;
            int Blur = 0;
            int Radius = 590;
            int Cx = 138, Cy = 590, bottom = 110;
            double angle = 98, rightAngle = 75;
            Action tryOne = delegate()
            {
                ctx.save();
                ctx.setTransform(1,0,0,1,0,0);
                ctx.clearRect(0,0,ctx.canvas.width,ctx.canvas.height);
                ctx.restore();

                charCount = 0;
                foreach (string line in lines) charCount += line.Length;
                // Long texts jump straight to a small fixed size, once, and shrink on from there.
                if (charCount > 1000 && fontSize > 15)
                {
                    fontSize = 15;
                    lineHeight = 19;
                }
                someLeft = false;
                // The radius shrinks as the font grows so glyph tops stay inside the same outer
                // circle; at 60px with Blur 0 it is 590-0-60 = 530.
                int radius = Radius-Blur-fontSize;
                // Options are rebuilt on each attempt, so cy and angle restart, but all lines
                // within an attempt share them: a line that ends part way along a row leaves the
                // next line to continue on that row.
                var arcOptions = new TextArcOptions("cx", Cx, "cy", Cy,
                                                    "radius", radius,
                                                    "angle", angle, "rightAngle", rightAngle,
                                                    "fontFamily", "Georgia",
                                                    "fontSize", fontSize, "lineHeight", lineHeight,
                                                    "textColor", "white", "backColor", "rgba(0,0,0,.75)",
                                                    "shadowColor", "black",
                                                    "noPrefix", true, "pad", 0);
                int p = 0;
                double pctDone = 1;
                foreach (string line in lines)
                {
                    string last = line.CharAt(line.Length-1);
                    bool punct = ".!?:;".IndexOf(last) >= 0;
                    var tWords = new List<string>((line + (punct ? "  " : ".  ")).Trim().Split(" "));
                    var tlen = tWords.Count;
                    int pos = 0;


                    arcOptions.prefix = (++p).ToString();
                    // Each pass draws the remaining words on one arc, then moves the circle down a
                    // line height; rows stop once the arc's top, cy minus radius, reaches bottom.
                    // At 20px (radius 570) rows fall at cy 590, 610, 630, 650 and 670; at 60px the
                    // first move gives 650-530 = 120, so one row. Since cy carries over, later
                    // lines get fewer rows.
                    do
                    {
                        var lineWords = tWords.Extract(pos);
                        pos += DrawTextAlongArc(lineWords, ctx, arcOptions);
                        pctDone = (double)pos/tlen;
                        if (pos >= tlen) break;
                        arcOptions.cy += lineHeight;
                        arcOptions.line++;
                    } while (arcOptions.cy - arcOptions.radius < bottom);

                    if (pos < tlen)
                    {
                        someLeft = true;
                    }
                }
                fruit.FontSize = fontSize;
                // The next size drops by a step scaled to how much of the last line was left: 60%
                // drawn gives round(0.4*20) = 8, a finished line still gives 1.
                int dif = (int)Math.Max(Math.Round((1 - pctDone) * 20), 1);
                fontSize -= dif;
                lineHeight -= dif;
            };
            Action loop = delegate() {};
            // Each attempt runs in a deferred callback; attempts repeat while text is left over,
            // stopping once the next size would be 9 or below.
            loop = delegate()
            {
                Snsb.Defer(delegate()
                {
                    tryOne();
                    if (someLeft && fontSize > 9) loop();
                });
            };
            loop();
        }

        /// <summary>
        /// Draws as many words as fit clockwise along one arc of opt.radius around (cx, cy), from
        /// opt.angle down to rightAngle plus pad, and returns that count. The angle reached is
        /// written back to opt.angle, or the start angle when a word did not fit, so the next call
        /// continues or starts a fresh row.
        /// </summary>
        public static int /*#of words done */
            DrawTextAlongArc(List<String> words, Ctx ctx, TextArcOptions opt)
        {
            // A hidden span in the canvas font and size measures each glyph's width; it is removed
            // before returning.
            var wel = jQuery.FromHtml("<span/>").
                        CSS(new Dictionary("font-family", opt.fontFamily, "font-size", opt.fontSize,
                            "line-height", opt.lineHeight
                        )).AppendTo(Document.Body);
            // A TextArcOptions built from name/value pairs leaves unnamed fields undefined, so
            // these default them to zero.
            if (Script.IsUndefined(opt.pad)) opt.pad = 0;
            if (Script.IsUndefined(opt.cx)) opt.cx = 0;
            if (Script.IsUndefined(opt.cy)) opt.cy = 0;
            if (Script.IsUndefined(opt.line)) opt.line = 0;
            if (Script.IsUndefined(opt.lineHeight)) opt.lineHeight = 0;
            if (opt.stAngle == 0) opt.stAngle = opt.angle;
            if (Script.IsUndefined(opt.rightAngle)) opt.rightAngle = 0;
            double endAngle = opt.angle;
            opt.prefixAngle = 0;

            ctx.font = opt.fontSize + "px/" + opt.lineHeight + "px " + opt.fontFamily;
            ctx.save();
            ctx.translate(opt.cx, opt.cy);
            // Turning by 90 minus angle puts the point (0, -radius) at the start angle; each later
            // rotate moves clockwise and the same amount comes off endAngle.
            ctx.rotate(Trig.ToRadians(-opt.angle+90));

            var wordsDone = 0;
            ctx.fillStyle = opt.textColor;
            ctx.shadowColor = opt.shadowColor;
            ctx.shadowBlur = 6;
            ctx.shadowOffsetX = 0;
            ctx.shadowOffsetY = 0;
            if (opt.angle == opt.stAngle && opt.prefix == null)
            {
                ctx.rotate(Trig.ToRadians(opt.pad));
                endAngle -= opt.pad;
            }
            if (opt.prefix != null)
            {
                // Reserves arc for the line-number label: degrees = pixels*360/(2πr), so 3600 is a
                // 10px gap, then the label width plus 6, then 720 for a 2px gap. At radius 530 the
                // 10px gap is about 1.08 degrees.
                var pwid = 3600/(2*Math.PI*opt.radius);
                opt.prefixAngle += pwid;
                var pwidth = wel.Html(opt.prefix).GetWidth();
                pwid = (pwidth+6)*360/(2*Math.PI*opt.radius);
                opt.prefixAngle += pwid;

                pwid = 720/(2*Math.PI*opt.radius);
                opt.prefixAngle += pwid;
            }
            // Draws the label in a green box with the spacing the reservation assumed, then clears
            // prefix and prefixAngle so later words skip it. It runs only when noPrefix is false;
            // otherwise prefix stays and the reservation recurs on each call.
            Action dospace = delegate()
            {
                if (opt.prefix != null)
                {
                    var pwid = 3600/(2*Math.PI*opt.radius);
                    ctx.rotate(Trig.ToRadians(pwid));
                    endAngle -= pwid;

                    var pwidth = wel.Html(opt.prefix).GetWidth();
                    var pboxWidth = pwidth+6;
                    var pheight = wel.GetHeight();
                    pwid = pboxWidth*360/(2*Math.PI*opt.radius);

                    ctx.save();
                    ctx.beginPath();
                    ctx.translate(0,-(int)opt.radius);
                    ctx.fillStyle = "green";
                    ctx.rect(-3,-(pheight-6),pboxWidth,pheight);
                    ctx.fill();
                    ctx.fillStyle = opt.textColor;
                    ctx.fillText(opt.prefix, 0,0);
                    ctx.restore();

                    ctx.rotate(Trig.ToRadians(pwid));
                    endAngle -= pwid;

                    pwid = 720/(2*Math.PI*opt.radius);
                    ctx.rotate(Trig.ToRadians(pwid));
                    endAngle -= pwid;

                    opt.prefix = null;
                    opt.prefixAngle = 0;
                }
            };
            for (int w = 0; w < words.Count; w++)
            {
            var wordLetters = words[w];
            var wordDegs = new List<double>();
            var degrees = 0d;
            
            if (w > 0) wordLetters = " " + wordLetters;
            
            for (var n = 0; n < wordLetters.Length; n++)
            {
                        var letter = wordLetters.CharAt(n);
        
                        // A span holding only a space measures zero width in HTML, so a
                        // non-breaking space is measured instead.
                        var letterHtml = letter == " " ? "&nbsp;" : letter;
        
        
                wel.Html(letterHtml);
                int letterWidth = wel.GetWidth();
                
                // A 30px glyph at radius 530 takes 30*360/(2π*530) ≈ 3.24 degrees.
                wordDegs.Add(letterWidth*360/(2*Math.PI*opt.radius));
                degrees += wordDegs[n];
            }
            // A word is drawn only if all of it, plus any reserved label, keeps endAngle above
            // rightAngle plus pad; with angle 98, rightAngle 75 and pad 0 a row holds 23 degrees.
            if (endAngle-degrees-opt.prefixAngle-opt.rightAngle <= opt.pad)
            {
                wordsDone = w;
                endAngle = opt.stAngle;
                ctx.restore();
                break;
            }
            
            if (!opt.noPrefix) dospace();
            var lc = "";
            // Draws the previous letter's face, rotating back by its width, after the current
            // letter's outline, with blur off, so an outline never covers a neighbour's face.
            Action<int> shadowLetter = delegate(int n)
            {              
                ctx.save();
                ctx.rotate(Trig.ToRadians(-wordDegs[n-1]));
                ctx.translate(0,-(int)opt.radius);
                ctx.shadowBlur = 0;

                ctx.fillText(lc, 0,0);
                ctx.rotate(Trig.ToRadians(wordDegs[n-1]));
                ctx.restore();
            };
            for (var n = 0; n < wordLetters.Length; n++)
            {
                        var letter = wordLetters.CharAt(n);
                ctx.save();
                ctx.translate(0, -(int)opt.radius);

                // Four copies offset by one pixel, in backColor or shadowColor when backColor is
                // null, with the 6px shadow blur, form the outline.
                ctx.fillStyle = opt.backColor??opt.shadowColor;
                ctx.fillText(letter, -1, -1);
                ctx.fillText(letter, 1, -1);
                ctx.fillText(letter, -1, 1);
                ctx.fillText(letter, 1, 1);

                ctx.restore();
                if (n > 0)
                {
                    shadowLetter(n);
                }
                ctx.rotate(Trig.ToRadians(wordDegs[n]));
                endAngle -= wordDegs[n];
                lc = letter;
            }
            shadowLetter(wordLetters.Length);
            wordsDone = w+1;
            }
            // Restore the last saved state in order to leave our drawing context
            // the way we found it (optional, but good practice)
            ctx.restore();
            wel.Remove();
            opt.angle = endAngle;
            return wordsDone;
        }
    }

    /// <summary>
    /// Imported as a plain script Object; the params constructor sets only the named fields,
    /// leaving the rest undefined.
    /// </summary>
    [ScriptName("Object"), Imported, IgnoreNamespace]
    public class TextArcOptions
    {
        public TextArcOptions() {}
        public TextArcOptions(params Object[] nameValuePairs) { Script.SetFields(this, nameValuePairs); }
        public Double angle, rightAngle;
        public String backColor;
        public int cx;
        public int cy;
        public String fontFamily;
        public int fontSize;
        public int line;
        public int lineHeight;
        public int pad;
        public String prefix;
        public bool noPrefix;
        public Double prefixAngle;
        public Double radius;
        public String shadowColor;
        public Double stAngle;
        public String textColor;
    }


    public static class Main
    {
        public static jQueryObject DesktopEl;

        public static TableTop TableTop;
        public static NewFruit Input;

        /// <summary>
        /// Does nothing unless a #Plates element exists. The input is created and bound to
        /// AppFocus.PnxBase only in the step after TableTop loads.
        /// </summary>
        static Main()
        {
            jQuery.OnDocumentReady(delegate()
            {
                if (jQuery.Select("#Plates").Length == 0) return;

                Config.AppPath = "/nsb/base/App";
                Config.ImgPath2 = "/nsb/base/images";
                (new MyConfig()).Ping("LoadPage");

                PnxBaseMain.Load();
                PnxSite.InstallUserEvents();
                DesktopEl = jQuery.FromHtml(@"<div id='TableTop'/>").PrependTo("#Plates");
                NewFruit.Button().AppendTo("#Input");

                (new Await()).AddAw(TableTop.LoadInstanceAw).AddDx(
                    delegate(Await aw)
                    {
                        TableTop = (TableTop)aw.Result;
                        Input = NewFruit.Input();
                        jQuery.Document.On("AppFocus.PnxBase", Input.Focus);
                    }).Commit();

                Snsb.Defer(delegate()
                {
                    SqlThings.RegisterLoginErrEvent(PlatesFilters.RawLocalTransactEw);
                });
            });
        }
    }
}
