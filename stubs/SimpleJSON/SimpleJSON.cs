// Stand-in for SimpleJSON (the JSON reader script kept beside the game's scripts): System.Text.Json parses, and the
// nodes keep every value as a string as SimpleJSON does. A missing key reads as an empty node; setting a value on it
// adds the key to its parent.
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json;

namespace SimpleJSON {
	public static class JSON {
		public static JSONNode Parse(string aJSON) {
			var options = new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip };
			using (JsonDocument doc = JsonDocument.Parse(aJSON, options)) {
				return JSONNode.From(doc.RootElement);
			}
		}
	}

	public class JSONNode {
		Dictionary<string, JSONNode> mChildren;
		JSONNode mParent;
		string mKey;
		string mValue = "";

		internal static JSONNode From(JsonElement element) {
			switch (element.ValueKind) {
			case JsonValueKind.Object:
				var node = new JSONNode { mChildren = new Dictionary<string, JSONNode>() };
				foreach (JsonProperty p in element.EnumerateObject()) {
					node.mChildren[p.Name] = From(p.Value);
				}
				return node;
			case JsonValueKind.Array:
				var array = new JSONArray();
				foreach (JsonElement e in element.EnumerateArray()) {
					array.mList.Add(From(e));
				}
				return array;
			case JsonValueKind.String:
				return new JSONNode { mValue = element.GetString() };
			default:
				return new JSONNode { mValue = element.GetRawText() };
			}
		}

		public JSONNode this[string aKey] {
			get {
				JSONNode node;
				if (mChildren != null && mChildren.TryGetValue(aKey, out node)) {
					return node;
				}
				return new JSONNode { mParent = this, mKey = aKey };
			}
		}

		public virtual JSONNode this[int aIndex] {
			// Indexing a node that is not an array gives a new empty node in this stub, where
			// SimpleJSON's base node gives null.
			get { return new JSONNode(); }
		}

		public string Value {
			get { return mValue; }
			set {
				mValue = value;
				if (mParent != null) {
					mParent.Add(mKey, this);
				}
			}
		}

		void Add(string aKey, JSONNode aNode) {
			aNode.mParent = null;
			if (mChildren == null) {
				mChildren = new Dictionary<string, JSONNode>();
			}
			mChildren[aKey] = aNode;
			if (mParent != null) {
				mParent.Add(mKey, this);
			}
		}

		double AsDouble {
			get {
				double d;
				return double.TryParse(mValue, NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? d : 0;
			}
		}

		public int AsInt {
			get { return (int)AsDouble; }
		}

		public float AsFloat {
			get { return (float)AsDouble; }
			set { Value = value.ToString(CultureInfo.InvariantCulture); }
		}

		public JSONArray AsArray {
			// A node that is not an array gives a new empty JSONArray here, where SimpleJSON's
			// AsArray gives null.
			get { return this as JSONArray ?? new JSONArray(); }
		}

		public static implicit operator string(JSONNode d) {
			return d == null ? null : d.Value;
		}
	}

	public class JSONArray : JSONNode {
		internal List<JSONNode> mList = new List<JSONNode>();

		public int Count {
			get { return mList.Count; }
		}

		public override JSONNode this[int aIndex] {
			get { return aIndex >= 0 && aIndex < mList.Count ? mList[aIndex] : new JSONNode(); }
		}
	}
}
