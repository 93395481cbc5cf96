using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using DalveRo.SP.Common.Model;

namespace DalveRo.SP.Module.Dashboard.Converter
{
	/// <summary>
	/// 「バージョン管理なし」を示す値からVisibilityを示す値に変換するコンバーター。
	/// </summary>
	internal sealed class NoVersionToVisibilityConverter : IValueConverter
	{
		#region Public Methods

		/// <summary>
		/// 値を変換します。
		/// </summary>
		/// <param name="value">入力値。</param>
		/// <param name="targetType">The type of the target property, as a type reference (System.Type for Microsoft .NET, a TypeReference for Microsoft Silverlight).</param>
		/// <param name="parameter">追加のパラメーター。使用しない。</param>
		/// <param name="culture">出力値のカルチャ情報。</param>
		/// <returns>VersionMode.None以外ならVisibleを返す.</returns>
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// value must be a boxed VersionMode; null or any other type throws on the unboxing
			// cast.
			return (VersionMode)value == VersionMode.None ? Visibility.Collapsed : Visibility.Visible;
		}

		/// <summary>
		/// 逆変換はサポートしない。
		/// </summary>
		/// <param name="value">出力値。</param>
		/// <param name="targetType">変換したオブジェクトのType型。</param>
		/// <param name="parameter">追加のパラメーター。</param>
		/// <param name="culture">出力値のカルチャ情報。</param>
		/// <returns>なし。</returns>
		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// The converter is one-way; two-way binding to it throws.
			throw new NotSupportedException();
		}

		#endregion Public Methods
	}
}
