using PelmeTec.Netherlands.PrintShopMail60.Plugins;

namespace PelmeTec.Netherlands.PrintShopMail60.Plugins.SoldaTro {
	/// <summary>
	/// Defines a text layer whose text is given by an expression.
	/// </summary>
	public class TextLayer: Expression {

		private string layerName;

		/// <summary>
		/// Constructor.
		/// <param name="name">Name of the layer.</param>
		/// <param name="text">Expression text for the layer.</param>
		/// </summary>
		public TextLayer(string name, string text) {
			// Fixes the expected type to text so every layer expression yields text.
			ExpectedType = ExpressionDataType.Text;
			ExpressionText = text;
			layerName = name;
		}

		/// <summary>
		/// Name of this <see cref="TextLayer"/>.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public string LayerName {
			get {
				return layerName;
			}
			set {
				layerName = value;
			}
		}

		/// <summary>
		/// Cloning implementation.
		/// </summary>
		/// <returns>The clone.</returns>
		public object Clone() {
			// The clone shares the name string and the expression text with this layer and copies
			// no other Expression state, so only the name and text carry over.
			return new TextLayer(LayerName, ExpressionText);
		}
	}

}
