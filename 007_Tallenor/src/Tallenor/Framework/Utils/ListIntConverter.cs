/*
 * Turns delimited text into lists of ints, strings or doubles and joins lists back with one shared
 * separator, for editing in a property grid, and a fourth converter offers the configured credit
 * types as drop-down choices. Number parsing is left to Util, while strings are split here. Input
 * is read with an as-cast, so any non-string value is treated as null.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Web.Script.Serialization;
using System.Xml.Serialization;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using Ionic.Zip;
using System.Linq;
using StringResources;
namespace Tallenor.Framework.Utils
{
	public class ListIntConverter : TypeConverter
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			// A non-string value arrives as null, and what null or empty text yields is decided by
			// Util.ToIntList.
			return Util.ToIntList(value as string);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			// Items are written with their own ToString and joined by the shared separator; the
			// culture argument is not consulted.
			return string.Join(StringTable.GetString(15556), value as List<int>);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			return true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
		{
			// Always throws, so a caller asking for sub-properties of the list gets an exception
			// rather than an expandable entry.
			throw (new Exception(StringTable.GetString(15562)));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return true;
		}
	}

	public class ListStringConverter : TypeConverter
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			string str = value as string;
			// Null, empty or blank text, and any non-string value, give an empty list rather than
			// a list with one empty item.
			if (string.IsNullOrWhiteSpace(str))
			{
				return new List<string>();
			}
			// Splits on each character of the separator text, and RemoveEmptyEntries drops the
			// gaps, so two adjacent separators add no empty string.
			return str.Split(StringTable.GetString(15652).ToCharArray(), StringSplitOptions.RemoveEmptyEntries).ToList<string>();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			return string.Join(StringTable.GetString(15556), value as List<string>);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			return true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
		{
			throw (new Exception(StringTable.GetString(15562)));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return true;
		}
	}

	public class ListDoubleConverter : TypeConverter
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			string str = value as string;
			if (string.IsNullOrWhiteSpace(str))
			{
				return new List<double>();
			}
			return Util.ToDoubleList(str);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			// Each double uses its default ToString, which follows the current thread culture
			// rather than the culture argument.
			return string.Join(StringTable.GetString(15556), value as List<double>);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			return true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
		{
			throw (new Exception(StringTable.GetString(15562)));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return true;
		}
	}

	public class ExtcreditsTypeConverter : StringConverter
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			// With a context, the credit type names are read from the config on every call, so
			// later config edits show up; without one, the base StringConverter answer is used.
			if (context != null)
			{
				return new TypeConverter.StandardValuesCollection((System.Collections.ICollection)TallenorConfig.Me.ExtcreditsType);
			}
			return base.GetStandardValues(context);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			// Returning true makes the editor show a drop-down, and the base class's exclusivity
			// answer still lets other text be typed.
			return true;
		}
	}
}
