#pragma warning disable 1591   

namespace ZendeNex
{
    using System;

    public abstract class Canvas
    {
        public int height;
        public int width;
        public abstract Ctx getContext(String contextId);
    }

    public abstract class Grd
    {
        public abstract void addColorStop(double d, String stl);
    }

    public class Cpt
    {
        public double h;
        public double l;

        public double t;
        public double w;

        /// <summary>
        /// Arguments go in the order t, l, w, h, not the order the fields are declared.
        /// </summary>
        public Cpt(double t, double l, double w, double h)
        {
            this.t = t;
            this.l = l;
            this.w = w;
            this.h = h;
        }
    }

    public abstract class Ctx
    {
        public Canvas canvas;

        /// <summary>
        /// Typed Object rather than String, unlike strokeStyle, so it can hold either a colour
        /// string or a Grd.
        /// </summary>
        public Object fillStyle;

        public abstract void beginPath();

        public abstract void moveTo(double x, double y);

        public abstract void rect(double x, double y, double w, double h);

        public abstract void arc(double x, double y, double radius, double startr, double stopr);


        public abstract void lineTo(double x, double y);

        public abstract void closePath();

        public abstract void clip();

        public abstract void fillRect(double x, double y, double w, double h);

        public abstract void fill();

        public abstract void stroke();

        public abstract void rotate(double radians);

        public abstract Grd createLinearGradient(double a, double b, double c, double d);

        public abstract Grd createRadialGradient(double x1, double y1, double r1, double x2, double y2, double r2);

        public abstract void save();

        public abstract void restore();

        /// <summary>
        /// This method, setTransform and translate take int arguments while the other geometry
        /// takes double, so callers must convert.
        /// </summary>
        public abstract void clearRect(int x, int y, int w, int h);

        public abstract void setTransform(int a, int b, int c, int d, int e, int f);

        public abstract void translate(int dx, int dy);


        public double lineWidth;
        public String strokeStyle;
        public double shadowBlur;
        public String shadowColor;
        public double shadowOffsetX;
        public double shadowOffsetY;
        public String font;
        /// <summary>
        /// The text position is int, unlike the double coordinates of the path methods.
        /// </summary>
        public abstract void fillText(String tx, int x, int y);
    }
}
