using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using PelmeTec.Netherlands.Drawing;
using PelmeTec.Netherlands.PrintShopMail60.Plugins.SoldaTro.IO;
using PelmeTec.Netherlands.PrintShopMail60.Plugins.Events;

namespace PelmeTec.Netherlands.PrintShopMail60.Plugins.SoldaTro 
{
	public class ForegroundLayer : PsmPluginLayer 
	{
		internal delegate String RequestImageKeyHandler (LayerType layerType, QualityType quality);
		private RequestImageKeyHandler _requestImageKeyHandler;

		/// <summary>
		/// Event handler that is fired when the editor and backoffice need new images
		/// from the server. EditorSession catches this event to request
		/// an image over the network.
		/// </summary>
		internal event RequestImageKeyHandler RequestImageKey 
		{
			[System.Runtime.CompilerServices.MethodImpl (System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add 
			{
				_requestImageKeyHandler += value;
			}

			[System.Runtime.CompilerServices.MethodImpl (System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove 
			{
				_requestImageKeyHandler -= value;
			}
		}

		/// <summary>
		/// Designer code
		/// </summary>
		private IContainer components;

		/// <summary>
		/// Object that holds the cached images
		/// </summary>
		private CachedImage cachedImage = new CachedImage ();

		public ForegroundLayer () 
		{
			InitializeComponent ();
		}

		public override Fingerprint Fingerprint 
		{
			get 
			{
				Fingerprint fp = base.Fingerprint;
				// Text layers join the fingerprint so a change in the text alone yields a
				// different fingerprint.
				fp.AdditionalFingerprint = ((DirectSmileProperties) this.Properties).TextLayers.ToString ();
				return fp;
			}
		}

		internal bool IsImageReady (QualityType quality) 
		{
			DirectSmileProperties backOfficeProperties = base.Properties as DirectSmileProperties;

			// Without a background size or any text layer there is nothing to render, so no key is
			// requested.
			if (backOfficeProperties.BackgroundImageSize.Width == 0 || 
				backOfficeProperties.BackgroundImageSize.Height == 0 || 
				backOfficeProperties.TextLayers.Count == 0)
			return false;
			
			// The key comes from the RequestImageKey subscriber; with no subscriber this call
			// throws, so the event must be wired before images are checked.
			string key = this._requestImageKeyHandler (LayerType.Foreground, quality);
			return (cachedImage.ImageExists (key));
		}

		/// <summary>
		/// Override of OnPrint to draw the foreground layer image.
		/// </summary>
		/// <param name="e"></param>
		protected override void OnPrint(PaintEventArgs e) 
		{
			base.OnPrint (e);
			DrawForegroundImage (e);
		}

		/// <summary>
		/// Contains the code to draw the image that the user has edited.
		/// Called by the OnPrint method.
		/// </summary>
		/// <param name="e">PaintEventArgs</param>
		private void DrawForegroundImage (PaintEventArgs e) 
		{
			DirectSmileProperties properties = this.Properties as DirectSmileProperties;

			// If we're rendering, it's easy:
			if (renderType == RenderType.Print) 
			{	
				SizeF imageOriginalSize = properties.BackgroundImageSize;

				// Exit if the dimensions are not set
				if (Width == 0 || Height == 0 || imageOriginalSize.Width == 0 || imageOriginalSize.Height == 0)
					return;

				// The full key is needed to retrieve the image
				string key = this._requestImageKeyHandler (LayerType.Foreground, QualityType.Print);

				// Just to make sure that something is really there, otherwise I can't get the resolution
				string imageFileName = cachedImage.GetImageFileName (key);
				if (imageFileName == null)
					return;

				// But what is the resolution of this image...?
				float rsX, rsY;
				// Without the image's own resolution the counter-scale in step c cannot be built,
				// so printing is skipped.
				if (! cachedImage.GetImageResolution (key, out rsX, out rsY))
					return;

				// 1) Acquire the screen resolution
				Graphics graphics = CreateGraphics ();
				float dpiX = graphics.DpiX;
				float dpiY = graphics.DpiY;
				graphics.Dispose ();

				// 2) Calculate the target size: from points to screen pixels, minus the border on both sides.
				float targetWidth = properties.BoundingBox.Width * dpiX / 72;
				float targetHeight = properties.BoundingBox.Height * dpiY / 72;
				// A negative border size is treated as zero so the target is never enlarged; for
				// example a 192 px width with a 4 px border leaves 184 px.
				targetWidth -= (float) Math.Max (0d, properties.Border.Size) * 2;
				targetHeight -= (float) Math.Max (0d, properties.Border.Size) * 2;

				// 3) Create the transformation matrix
				Matrix matrix = new Matrix ();
				// a) Set the scale so that the image covers the target size.
				matrix.Scale (targetWidth / imageOriginalSize.Width, targetHeight / imageOriginalSize.Height);

				// b) Move it to its location
				Point offset = cachedImage.GetOffset (key);
				// The translation is applied after the scale, so the offset is expressed in image
				// pixels rather than screen pixels.
				matrix.Translate (offset.X, offset.Y);

				// c) Counter-scale the screen resolution
				matrix.Scale (rsX / dpiX, rsY / dpiY);

				// Lastly: fire the event.
				OnPrintImage (
					new PrintImageEventArgs (
						imageFileName, 
						matrix));

			} 
			else 
			{
				// Preview draws only an image already in the cache; a missing image leaves the
				// layer blank rather than waiting.
				if (this.IsImageReady (QualityType.Preview)) 
				{
					string imageKey = this._requestImageKeyHandler (LayerType.Foreground, QualityType.Preview);
					Image image = cachedImage.GetImage (imageKey);
					if (image != null) 
					{
						if (! properties.BackgroundImageSize.IsEmpty) 
						{
							// The whole image is stretched to the control's size, without keeping
							// its aspect ratio.
							e.Graphics.DrawImage (
								(Image) ColorManager.workspace.ColorMatchBitmapToOutput ((Bitmap) image, ""),
								new RectangleF (0, 0, Width, Height));
						}
					}
				}
			}
		}

		/// <summary>
		/// Method that, after a FlattenPrintPlugin has been finished with
		/// the preview, call this method to get a the standard
		/// ability to render high resolution images.
		/// </summary>
		internal void ResetRenderType () 
		{
			// Setting Undefined makes the next paint take the preview branch, because only Print
			// selects the print path.
			this.renderType = RenderType.Undefined;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose (bool disposing) 
		{
			if (disposing && (components != null)) 
			{
				components.Dispose ();
			}
			base.Dispose (disposing);
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent () 
		{
			this.SuspendLayout ();
			// 
			// ForegroundLayer
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF (6, 13);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Name = "ForegroundLayer";
			this.Size = new Size (389, 236);
			this.ResumeLayout (false);
		}
	}
}
