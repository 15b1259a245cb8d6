/*
 * Resizes and rotates System.Drawing bitmaps, returning each result as a new Bitmap that the
 * caller must dispose while the source stays untouched. Resize scales an image to fit inside a
 * target box and keeps its aspect ratio; ScanCode uses it to shrink large photos before decoding.
 * RotateImg first copies the source onto a canvas filled with the background colour. It then draws
 * that canvas rotated onto a bitmap sized to the rotated bounds, so no corner is cut off.
 */
using System;

using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;

namespace WcfSolvalioLibrary
{
    class ImagePro
    {

        // 将所给位图在内存中的大小缩放到一个指定大小
        public static Bitmap Resize(Bitmap imgOrg, Size size)
        {
            // 源图像宽度
            int w = imgOrg.Width;
            // 源图像高度
            int h = imgOrg.Height;
            // 缩放比
            float f = 0;
            float a = 0;
            float b = 0;
            a = (float)size.Width / (float)w;
            b = (float)size.Height / (float)h;
            // The smaller of the two ratios wins so that both sides fit: a 1200x600 image into
            // 600x400 gives a=0.5, b≈0.667, f=0.5 and a 600x300 result. A ratio above 1 enlarges
            // images that are smaller than the box.
            if (b < a)
                f = b;
            else
                f = a;

            // 根据缩放比取得 目标长度
            int dwidth = (int)(w * f);
            // The casts truncate, so a tiny ratio can give 0, and the Bitmap constructor below
            // then throws ArgumentException.
            int dheight = (int)(h * f);

            Bitmap dImg = new Bitmap(dwidth, dheight);
            Graphics gph = Graphics.FromImage(dImg);
            gph.InterpolationMode = InterpolationMode.HighQualityBicubic;
            gph.DrawImage(imgOrg,
               new Rectangle(0, 0, dwidth, dheight),
               0,
               0,
               w,
               h,
               GraphicsUnit.Pixel);
            gph.Dispose();
            return dImg;
        }


        /// <summary>
        /// 旋转图片
        /// </summary>
        /// <param name="bmp"></param>
        /// <param name="angle"></param>
        /// <param name="bkColor"></param>
        /// <returns></returns>
        public static Bitmap RotateImg(Bitmap bmp, float angle, Color bkColor)
        {
            int w = bmp.Width;
            int h = bmp.Height;
            PixelFormat pf;
            // Transparent needs an alpha channel, so both canvases switch to 32bpp ARGB. Otherwise
            // the source pixel format is kept, and an indexed format makes Graphics.FromImage
            // throw.
            if (bkColor == Color.Transparent)
            {
                pf = PixelFormat.Format32bppArgb;
            }
            else
            {
                pf = bmp.PixelFormat;
            }
            Bitmap tmp = new Bitmap(w, h, pf);
            Graphics g = Graphics.FromImage(tmp);
            g.Clear(bkColor);
            // The full-size copy flattens the source onto the background colour before rotation.
            g.DrawImageUnscaled(bmp, 0, 0);
            g.Dispose();
            RectangleF rct;
            using (GraphicsPath path = new GraphicsPath())
            using (Matrix mtrx = new Matrix())
            {
                // The rectangle's bounds after rotating about the origin give the target size and
                // offset: for a 100x50 image at 90 degrees they are X=-50, Y=0, width 50 and
                // height 100.
                path.AddRectangle(new RectangleF(0f, 0f, w, h));
                mtrx.Rotate(angle);
                rct = path.GetBounds(mtrx);
            }

            Bitmap dstBmp = new Bitmap(Convert.ToInt32(rct.Width), Convert.ToInt32(rct.Height), pf);
            g = Graphics.FromImage(dstBmp);
            g.Clear(bkColor);
            // Points are rotated first and then translated by -X,-Y, which moves the rotated
            // picture's bounding box to the origin. In the 90-degree example everything shifts
            // right by 50 and nothing lands at negative coordinates.
            g.TranslateTransform(-rct.X, -rct.Y);
            g.RotateTransform(angle);
            g.InterpolationMode = InterpolationMode.HighQualityBilinear;
            g.DrawImageUnscaled(tmp, 0, 0);
            g.Dispose();
            tmp.Dispose();

            return dstBmp;
        }
    }
}
