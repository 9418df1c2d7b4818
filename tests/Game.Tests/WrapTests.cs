/*
 * Tests that pin Java-style behaviour on the wrap types: radix formatting and parsing in Long and
 * Integer, value equality and concatenation on String, the order kept by Vector, Stack and
 * Hashtable, seeded Random sequences, and the IME input box. The IME cases all use the static
 * EngineHost, so each one resets it through open before it builds its imeSystem.
 */
using System;
using UnityEngine;
using Xunit;
using ime = wrap.imeSystem;
using WString = wrap.String;

namespace Game.Tests
{
	public class WrapLongTests
	{
		[Fact]
		public void RadixConversionAsDocumented()
		{
			Assert.Equal("ff", wrap.Long.toString(255, 16).ToString());
			Assert.Equal("-42", wrap.Long.toString(-42).ToString());
			Assert.Equal("101", wrap.Long.toBinaryString(5).ToString());
			Assert.Equal("10", wrap.Long.toOctalString(8).ToString());
			// negative values in 2/8/16 come out as two's complement (Long.cs comments)
			Assert.Equal("ffffffffffffffff", wrap.Long.toHexString(-1).ToString());
			// Two's complement of -255 in 64 bits is 0xffffffffffffff01, because 256 - 255 = 1
			// leaves 01 in the low byte and every higher byte set.
			Assert.Equal("ffffffffffffff01", wrap.Long.toString(-255, 16).ToString());
			// Long.toString rejects base 36 with an ArgumentException, even though
			// Integer.parseInt reads base 36 below.
			Assert.ThrowsAny<ArgumentException>(() => wrap.Long.toString(10, 36));
		}

		[Fact]
		public void ParsingRoundTripsAndRejectsBadInput()
		{
			Assert.Equal(255L, wrap.Long.parseLong("ff", 16));
			Assert.Equal(255L, wrap.Long.parseLong(new WString("ff"), 16));
			Assert.Equal(-1234567890123L, wrap.Long.parseLong(new WString("-1234567890123")));
			// The sixteen-digit two's complement text parses back to -255, so radix 16 reads the
			// full unsigned 64-bit form.
			Assert.Equal(-255L, wrap.Long.parseLong(wrap.Long.toHexString(-255), 16));
			Assert.Throws<FormatException>(() => wrap.Long.parseLong(new WString("12x")));
			// This is long.MaxValue + 1, so it must fail as an overflow and not as a format error.
			Assert.Throws<OverflowException>(() => wrap.Long.parseLong(new WString("9223372036854775808")));

			wrap.Long v = wrap.Long.valueOf(new WString("77"));
			Assert.Equal(77L, v.longValue());
			Assert.True(v.Equals(new wrap.Long(77)));
			// Equals also matches a boxed long of the same value, not only another wrap.Long.
			Assert.True(v.Equals((object)77L));
			Assert.Equal(new wrap.Long(77).GetHashCode(), v.GetHashCode());
		}
	}

	public class WrapStringTests
	{
		[Fact]
		public void ValueEqualityMakesItAHashtableKey()
		{
			// The lookup uses a second String instance, so it can only succeed through value
			// equality and a matching hash code.
			var table = new wrap.Hashtable();
			table.put(new WString("FL000002"), "texture list");
			Assert.Equal("texture list", table.get(new WString("FL000002")));
			Assert.Null(table.get(new WString("FL000003")));

			WString a = new WString("abc");
			WString b = new WString(new WString("abc"));
			Assert.True(a.equals(b));
			Assert.True(a.equals("abc"));
			Assert.True(a.Equals(b));
			Assert.False(a.equals(new WString("abd")));
			WString none = null;
			// These two checks show that == against null still works for a null reference and for
			// an empty String.
			Assert.True(none == null);
			Assert.False(new WString() == null);
		}

		[Fact]
		public void ConcatenationGivesJavaText()
		{
			WString name = "Taro";
			// Evaluation runs left to right: "UID:" + name gives a String, and + 5 then appends
			// the digit to give "UID:Taro5".
			WString s = "UID:" + name + 5;
			Assert.Equal("UID:Taro5", s.ToString());
			// 7 + "/" is evaluated first as a C# string "7/", and name is appended after it.
			Assert.Equal("7/Taro", (7 + "/" + name).ToString());
			Assert.Equal("TaroTaro", (name + name).ToString());
			WString nothing = null;
			// A null String is appended as the text "null", as in Java.
			Assert.Equal("Taro:null", (name + ":" + nothing).ToString());
			s += " [" + 3 + "]";
			Assert.Equal("UID:Taro5 [3]", s.ToString());
			// a String passes where the logger and the engine take a C# string
			string log = "id=" + name;
			Assert.Equal("id=Taro", log);
		}

		[Fact]
		public void TextOperationsFollowJava()
		{
			WString path = new WString("bg/<MAPID>/<MAPID>.png");
			// Replace changes every occurrence and returns a new String; the next line checks that
			// path itself is unchanged.
			Assert.Equal("bg/2001/2001.png", path.Replace("<MAPID>", "" + 2001).ToString());
			Assert.Equal("bg/<MAPID>/<MAPID>.png", path.ToString());

			WString dat = "hairColor:12";
			Assert.True(dat.startsWith("hairColor:"));
			Assert.False(dat.startsWith("hair:"));
			Assert.Equal("12", dat.substring("hairColor:".Length).ToString());
			// The end index is exclusive: indexes 4 to 8 of "hairColor:12" hold "Color".
			Assert.Equal("Color", dat.substring(4, 9).ToString());
			// A begin index greater than the end index throws.
			Assert.ThrowsAny<ArgumentException>(() => dat.substring(5, 4));

			Assert.Equal(12, dat.Length());
			Assert.Equal(12, dat.length);
			Assert.Equal(0, new WString().Length());

			Assert.Equal(0, new WString("s01").compareTo("s01"));
			Assert.True(new WString("s01").compareTo("s02") < 0);
			// The comparison is by character code: 's' (115) is greater than 'S' (83), so the
			// result is positive.
			Assert.True(new WString("s1").compareTo("S1") > 0);
			// When one string is a prefix of the other, the shorter one sorts first.
			Assert.True(new WString("ab").compareTo("abc") < 0);
		}
	}

	public class WrapCollectionTests
	{
		[Fact]
		public void VectorKeepsInsertionOrder()
		{
			var v = new wrap.Vector();
			v.addElement(new wrap.Integer(4));
			v.Add(new wrap.Integer(16));
			// A plain int is stored boxed and comes back through an (int) cast.
			v.Add(3);
			Assert.Equal(3, v.size());
			Assert.Equal(4, ((wrap.Integer)v.elementAt(0)).intValue());
			Assert.Equal(16, ((wrap.Integer)v.elementAt(1)).intValue());
			Assert.Equal(3, (int)v.elementAt(2));
			// Index 3 is one past the last element.
			Assert.ThrowsAny<ArgumentException>(() => v.elementAt(3));
			v.removeAllElements();
			Assert.Equal(0, v.size());
		}

		[Fact]
		public void StackPopsLastPushed()
		{
			var menus = new wrap.Stack();
			Assert.True(menus.empty());
			menus.push("top");
			menus.push("equip");
			Assert.Equal(2, menus.size());
			Assert.Equal("equip", menus.pop());
			Assert.Equal("top", menus.pop());
			Assert.True(menus.empty());
			// Popping an empty stack throws InvalidOperationException.
			Assert.Throws<InvalidOperationException>(() => menus.pop());
			menus.push("x");
			menus.removeAllElements();
			Assert.True(menus.empty());
		}

		[Fact]
		public void HashtableFindsIntegerKeysByValue()
		{
			var models = new wrap.Hashtable();
			// put returns the value it replaced, or null when the key is new, so the second put
			// returns "first" and the size stays at 2.
			Assert.Null(models.put(new wrap.Integer(3), "first"));
			Assert.Equal("first", models.put(new wrap.Integer(3), "second"));
			models.put(new wrap.Integer(4), "other");
			Assert.Equal(2, models.size());
			Assert.Equal("second", models.get(new wrap.Integer(3)));
			Assert.Null(models.get(new wrap.Integer(5)));
			models.clear();
			Assert.Equal(0, models.size());
			Assert.Null(models.get(new wrap.Integer(3)));
		}
	}

	public class WrapIntegerTests
	{
		[Fact]
		public void ParseIntReadsSignAndRadix()
		{
			Assert.Equal(1203, wrap.Integer.parseInt("1203"));
			Assert.Equal(-7, wrap.Integer.parseInt(new WString("-7"), 10));
			// A leading '+' is accepted.
			Assert.Equal(5, wrap.Integer.parseInt("+5", 10));
			Assert.Equal(255, wrap.Integer.parseInt("fF", 16));
			Assert.Equal(-255, wrap.Integer.parseInt("-ff", 16));
			Assert.Equal(35, wrap.Integer.parseInt("z", 36));
			Assert.Equal(int.MaxValue, wrap.Integer.parseInt("2147483647"));
			Assert.Equal(int.MinValue, wrap.Integer.parseInt("-2147483648"));
		}

		/// <summary>
		/// Each case must fail with FormatException: empty text, a lone sign, a trailing non-digit,
		/// a leading space, one past either int bound, a digit outside the radix, and radix 37. Int
		/// overflow is reported as FormatException, unlike parseLong.
		/// </summary>
		[Theory]
		[InlineData("", 10)]
		[InlineData("-", 10)]
		[InlineData("12a", 10)]
		[InlineData(" 12", 10)]
		[InlineData("2147483648", 10)]
		[InlineData("-2147483649", 10)]
		[InlineData("g", 16)]
		[InlineData("1", 37)]
		public void ParseIntRejectsLikeNumberFormatException(string text, int radix)
		{
			Assert.Throws<FormatException>(() => wrap.Integer.parseInt(text, radix));
		}

		[Fact]
		public void ParseIntRejectsNull()
		{
			Assert.Throws<FormatException>(() => wrap.Integer.parseInt((WString)null));
		}
	}

	public class WrapRandomTests
	{
		[Fact]
		public void SameSeedGivesJavasSequence()
		{
			// reference values from java.util.Random
			var r = new wrap.Random(42);
			Assert.Equal(new[] { -1170105035, 234785527, -1360544799, 205897768 },
				new[] { r.nextInt(), r.nextInt(), r.nextInt(), r.nextInt() });
			r = new wrap.Random(123456789L);
			// 9 is not a power of two, while the bound of 16 below is, so the two sequences check
			// both kinds of bound.
			Assert.Equal(new[] { 7, 0, 5, 4, 6, 4 },
				new[] { r.nextInt(9), r.nextInt(9), r.nextInt(9), r.nextInt(9), r.nextInt(9), r.nextInt(9) });
			r = new wrap.Random(-5L);
			Assert.Equal(new[] { 4, 5, 5, 5 }, new[] { r.nextInt(16), r.nextInt(16), r.nextInt(16), r.nextInt(16) });
			// This seed is wider than 32 bits, so the whole long seed is used.
			r = new wrap.Random(17000000000L);
			Assert.Equal(1374270128, r.nextInt());
			Assert.Equal(7, r.nextInt(12));
		}

		[Fact]
		public void BoundedDrawStaysInRangeWhileNextIntIsSigned()
		{
			// The seed depends on the clock, so the assertions have to hold for any seed.
			var r = new wrap.Random(wrap.JavaSystem.currentTimeMillisStatic() / 100);
			bool negative = false;
			for (int i = 0; i < 2000; i++) {
				int n = r.nextInt(12);
				Assert.InRange(n, 0, 11);
				// This records whether any unbounded draw was negative; over 2000 draws at least
				// one is expected.
				negative |= r.nextInt() < 0;
			}
			// nextInt() covers the whole int range, so "nextInt() % n" is no array index
			Assert.True(negative);
			// A bound of zero throws.
			Assert.ThrowsAny<ArgumentException>(() => r.nextInt(0));
		}
	}

	public class WrapImeTests
	{
		// On this console host the platform is no smartphone, so imeSystem draws the IMGUI box
		// (a text field and an OK button) and the engine host answers it like the Player's "text" command.
		static ime open(string text, bool multiline)
		{
			// The host state is static, so text, mouse and draw calls left by an earlier test are
			// cleared here.
			EngineHost.Reset();
			var sys = new ime();
			Assert.Equal(ime.IME_TYPE_NULL, sys.imeGetInfo());
			sys.imeOn(text, "name", ime.KEYBOARD_TYPE.DEFAULT, false, multiline);
			Assert.Null(EngineHost.Keyboard);
			Assert.Equal(ime.IME_TYPE_INPUT, sys.imeGetInfo());
			return sys;
		}

		[Fact]
		public void TypedTextIsCommittedWithOk()
		{
			ime sys = open("Taro", false);
			sys.imeDraw();
			// The OK button is drawn at the box origin (330, 220) plus 200 on each axis, at (530,
			// 420).
			Assert.Contains(EngineHost.DrawList, c => c.kind == "textfield" && c.text == "Taro" && c.x == 330 && c.y == 220 && c.w == 300);
			Assert.Contains(EngineHost.DrawList, c => c.kind == "button" && c.text == "OK" && c.x == 530 && c.y == 420);
			Assert.Equal(new Rect(330, 220, 300, 200), sys.imeGetKeyboardArea());

			// Text that is neither done nor canceled only updates the input text, and the state
			// stays at INPUT.
			EngineHost.SetKeyboardText("Hana", false, false);
			sys.imeDraw();
			Assert.Equal(ime.IME_TYPE_INPUT, sys.imeGetInfo());
			Assert.Equal("Hana", sys.imeGetInputText().ToString());

			EngineHost.SetKeyboardText("Hanako", true, false);
			sys.imeDraw();
			Assert.Equal(ime.IME_TYPE_COMMITTED, sys.imeGetInfo());
			Assert.Equal("Hanako", sys.imeGetText().ToString());
			// Drawing again after a commit keeps the COMMITTED state; only clean returns it to
			// NULL.
			sys.imeDraw();
			Assert.Equal(ime.IME_TYPE_COMMITTED, sys.imeGetInfo());
			sys.clean();
			Assert.Equal(ime.IME_TYPE_NULL, sys.imeGetInfo());
		}

		[Fact]
		public void ClickOnOkCommitsTheInitialText()
		{
			ime sys = open("Yuki", true);
			// The press lands at x 580 and at a y given as 640 - 440, which puts the point inside
			// the OK button that starts at (530, 420). The release comes on the next step, and the
			// press and release together form a click.
			EngineHost.SetMouse(580, 640 - 440, true);
			EngineHost.Step(1 / 60f);
			EngineHost.SetMouse(580, 640 - 440, false);
			EngineHost.Step(1 / 60f);
			sys.imeDraw();
			// A multiline box is drawn as a textarea and not as a textfield.
			Assert.Contains(EngineHost.DrawList, c => c.kind == "textarea" && c.text == "Yuki");
			Assert.Equal(ime.IME_TYPE_COMMITTED, sys.imeGetInfo());
			Assert.Equal("Yuki", sys.imeGetText().ToString());
		}

		[Theory]
		[InlineData("Taro", false, true)]
		[InlineData("", true, false)]
		public void CancelOrEmptyEntryIsCanceled(string typed, bool done, bool cancel)
		{
			ime sys = open("Taro", false);
			EngineHost.SetKeyboardText(typed, done, cancel);
			sys.imeDraw();
			Assert.Equal(ime.IME_TYPE_CANCELED, sys.imeGetInfo());
		}
	}
}
