/*
 * Supplies the interface text for a two-language application: each method returns one fixed
 * string, in Russian when the selected language is Rus and in English for any other value. The
 * selected language is one integer field, written only through the Language property, which clamps
 * it into the range of the Lang enum. Methods that take an index look it up in a local pair of
 * arrays and return an empty string when the index falls outside them. Unit_Value_Save is the
 * exception: it takes the language as an argument, so its result does not depend on the Language
 * property.
 */
using System;

namespace Languages.BrameTia
{
	internal class Lng
	{
		/// <summary>
		/// Number of Lang members, counted when the object is created (2 here). The Language setter
		/// uses it as the upper bound, so adding a member to Lang widens the accepted range without
		/// other changes.
		/// </summary>
		private readonly int LangMax = Enum.GetNames(typeof(Lang)).Length;
		
		/// <summary>
		/// Member order fixes the integers stored in _Language: Rus = 0, Lat = 1. Every method
		/// below tests only for Rus, so Lat and any other value get the English text.
		/// </summary>
		internal enum Lang
		{
			Rus, Lat
		}

		/// <summary>
		/// Starts at 0, which is Rus, until Language is set. Only the Language setter writes it, so
		/// it stays within 0..LangMax-1.
		/// </summary>
		private int _Language;
	
		public string AppName()
		{
			// Same pattern in every parameterless method: the is-pattern compares against the
			// constant 0, and every other value falls through to the English return.
			if (_Language is (int)Lang.Rus) return "НПП «Pelrorex». Программа управление весами ВЛТЭ/ВП";
			return "CYLELIX weight management program";
		}
	
		public string Key_Off()
		{
			if (_Language is (int)Lang.Rus) return "Выключить";
			return "Switch off";
		}
	
		public string Mode_Text()
		{
			if (_Language is (int)Lang.Rus) return "Установки";
			return "Settings";
		}
	
		public string Key_Reset()
		{
			if (_Language is (int)Lang.Rus) return "Перезагрузка весов";
			return "Balance reset";
		}
	
		public string Key_Reload()
		{
			if (_Language is (int)Lang.Rus) return "Перезапуск ПО";
			return "Software reset";
		}
	
		public string SettingTime()
		{
			if (_Language is (int)Lang.Rus) return "Синхронизация времени";
			return "Time synchronization";
		}

		public string Strip_Stream_Text()
		{
			if (_Language is (int)Lang.Rus) return "Вывод RS-232 и в Память";
			return "Output to RS-232 & Memory";
		}

		public string Strip_Stream_Permanet()
		{
			if (_Language is (int)Lang.Rus) return "Постоянный, раз в секунду";
			return "Permanet, once per second";
		}

		public string Strip_Stream_Print()
		{
			if (_Language is (int)Lang.Rus) return "По стабильному значению";
			return "By stable value";
		}

		public string Strip_Stream_0()
		{
			if (_Language is (int)Lang.Rus) return "По стабильному 0";
			return "By stable 0";
		}

		public string Strip_Down_Text()
		{
			if (_Language is (int)Lang.Rus) return "Автоотключение";
			return "Auto power off";
		}

		/// <summary>
		/// Index picks one of four auto-off periods, for example 2 gives "2 часа" or "2 hours", and
		/// 4 or -1 gives "". The bounds check uses Ru.Length only, so Ru and En must keep the same
		/// length and order.
		/// </summary>
		public string Strip_Down_Value(int Index)
		{
			string[] Ru = { "30 минут", "1 час", "2 часа", "4 часа" };
			string[] En = { "30 minutes", "1 hour", "2 hours", "4 hours" };

			// Both out-of-range checks return the same empty string, so their order does not
			// change the result.
			if (Index >= Ru.Length) return "";
			if (Index < 0) return "";

			if (_Language is (int)Lang.Rus) return Ru[Index];
			return En[Index];
		}

		public string ID_WeightTip()
		{
			if (_Language is (int)Lang.Rus) return "Записать идентификатор";
			return "Set ID";
		}

		public string ID_Weight()
		{
			// The two trailing spaces are returned as part of the label in both languages.
			if (_Language is (int)Lang.Rus) return "ID образца  ";
			return "Sample ID  ";
		}

		public string ID_Balance()
		{
			if (_Language is (int)Lang.Rus) return "ID весов";
			return "Balance ID";
		}
	
		public string Calibre_Text()
		{
			if (_Language is (int)Lang.Rus) return "Калибровка";
			return "Calibration";
		}

		public string Calibre_Int()
		{
			if (_Language is (int)Lang.Rus) return "Внутренней гирей";
			return "Internal weight";
		}

		public string Calibre_Ext()
		{
			if (_Language is (int)Lang.Rus) return "Внешней гирей";
			return "External weight";
		}

		public string Calibre_Excel()
		{
			if (_Language is (int)Lang.Rus) return "Сохранить в EXCEL";
			return "Upload to EXCEL";
		}

		public string Calibre_Csv()
		{
			if (_Language is (int)Lang.Rus) return "Сохранить в .CSV";
			return "Upload to .CSV";
		}

		public string Calibre_Refreh()
		{
			if (_Language is (int)Lang.Rus) return "Синхронизировать";
			return "Synchronize";
		}

		public string Ident_Ver()
		{
			// The trailing space is returned as part of the text; Ident_HwSw and Ident_Model end
			// the same way.
			if (_Language is (int)Lang.Rus) return "Модификация ";
			return "Modification ";
		}

		public string Ident_HwSw()
		{
			if (_Language is (int)Lang.Rus) return "Микропрограмма ";
			return "Firmware ";
		}

		public string Ident_Wrange()
		{
			if (_Language is (int)Lang.Rus) return "НПВ";
			return "Weighing range";
		}

		public string Ident_ExCal()
		{
			if (_Language is (int)Lang.Rus) return "Калибровочный";
			return "Ex. Calibration";
		}

		public string Ident_IntW()
		{
			if (_Language is (int)Lang.Rus) return "Внутренняя гиря";
			return "Int.Weight";
		}

		public string Ident_Model()
		{
			if (_Language is (int)Lang.Rus) return "Модель / Идентификатор ";
			return "Model / ID ";
		}

		public string Ident_DigitsAP()
		{
			if (_Language is (int)Lang.Rus) return "Знаков после точки";
			return "Digits after point";
		}

		public string Ident_CalibreN()
		{
			if (_Language is (int)Lang.Rus) return "Калибровок";
			return "Number of calibrations";
		}

		public string Ident_WCal()
		{
			if (_Language is (int)Lang.Rus) return "Не установлена";
			return "Not installed";
		}

		public string Ident_Epilog()
		{
			// The Russian branch inserts the two line breaks through interpolation and the English
			// branch through concatenation; both give two newlines before the hint line.
			if (_Language is (int)Lang.Rus) return $"{Environment.NewLine + Environment.NewLine}Правая кнопка - копирование";
			return Environment.NewLine + Environment.NewLine + "Right mouse - copy to clipboard";
		}

		public string DevsHandle0()
		{
			if (_Language is (int)Lang.Rus) return "не подкл...";
			return "No connect";
		}

		public string Logo_Tip()
		{
			// Multi-line block ending with a version label and no value. The Russian text ends
			// with a space and the English text does not, so anything appended directly after it
			// is spaced differently in the two languages.
			if (_Language is (int)Lang.Rus)
				return "PELROREX" + Environment.NewLine +
					   "Научно-производственное предприятие" + Environment.NewLine + "https://cylelix.example" + Environment.NewLine +
					   "info@cylelix.example" + Environment.NewLine + "+7 (000) 000–00–00" +
					   Environment.NewLine + "Версия ПО ";
			return "CYLELIX" + Environment.NewLine + "Research and Manufactoring Company" + Environment.NewLine + "https://cylelix.example" +
				   Environment.NewLine + "info@cylelix.example" + Environment.NewLine + "+7 (000) 000–00–00" + Environment.NewLine + "Program version";
		}

		public string Logo_Tip_Epilog()
		{
			if (_Language is (int)Lang.Rus)
				return Environment.NewLine + Environment.NewLine + "Правая кнопка - копирование" + Environment.NewLine + "Левая - переход на сайт";
			// The English epilog has one more line than the Russian one, the web address, placed
			// before the mouse-button hints.
			return Environment.NewLine + Environment.NewLine + "https://cylelix.example" + Environment.NewLine + "Right mouse - copy to clipboard" + Environment.NewLine + "Left mouse - go to the website";
		}

		public string Mode_Stability()
		{
			if (_Language is (int)Lang.Rus) return "Диапазон стабильности";
			return "Stability range";
		}

		public string Mode_rapid()
		{
			if (_Language is (int)Lang.Rus) return "Cкорость взвешивания";
			return "Responce time";
		}

		public string Mode_rapid_0()
		{
			if (_Language is (int)Lang.Rus) return "Тoчно";
			return "Precisely";
		}

		public string Mode_rapid_1()
		{
			if (_Language is (int)Lang.Rus) return "Быстро";
			return "Rapid";
		}

		public string Mode_Light_Text()
		{
			// \U0001f526 is a UTF-32 escape for one emoji outside the Basic Multilingual Plane; in
			// a .NET string it becomes a surrogate pair, so it adds 2 to Length.
			if (_Language is (int)Lang.Rus) return "Подсветка индикатора \U0001f526";
			return "LED backlight \U0001f526";
		}

		public string Mode_Light_On()
		{
			if (_Language is (int)Lang.Rus) return "Вкл";
			return "ON";
		}

		public string Mode_Light_Off()
		{
			if (_Language is (int)Lang.Rus) return "ВЫкл";
			return "OFF";
		}

		public string Mode_Light_Auto()
		{
			if (_Language is (int)Lang.Rus) return "Авто";
			return "Auto";
		}

		public string Mode_Buzz_Text()
		{
			if (_Language is (int)Lang.Rus) return "Звук 📢";
			return "Beeper 📢";
		}

		public string Mode_Buzz_On()
		{
			if (_Language is (int)Lang.Rus) return "Вкл";
			return "ON";
		}

		public string Mode_Buzz_Off()
		{
			if (_Language is (int)Lang.Rus) return "Выкл";
			return "OFF";
		}

		public string Mode_Calib_Text()
		{
			if (_Language is (int)Lang.Rus) return "АвтоКалибровка";
			return "AutoCalibration";
		}
	
		public string Mode_Range_Text()
		{
			if (_Language is (int)Lang.Rus) return "Диапазон НПВ";
			return "Weighing range";
		}

		public string Mode_Range_Add()
		{
			if (_Language is (int)Lang.Rus) return "Режим добавления";
			return "Add on mode";
		}

		public string Mode_Range_Up()
		{
			if (_Language is (int)Lang.Rus) return "до ";
			return "up to ";
		}

		public string Mode_Update()
		{
			if (_Language is (int)Lang.Rus) return "Обновление ПО";
			return "Software update";
		}

		public string Mode_ZeroAuto_Text()
		{
			if (_Language is (int)Lang.Rus) return "Слежение за 0";
			return "Zero tracking";
		}
		
		public string Key_OnTare_NotConnect()
		{
			if (_Language is (int)Lang.Rus) return "Не подключенo";
			return "NOT connect";
		}

		public string Key_OnTare_Tare()
		{
			if (_Language is (int)Lang.Rus) return "Тара";
			return "Tare";
		}

		public string Key_OnTare_Off()
		{
			if (_Language is (int)Lang.Rus) return "Включить весы";
			return "ON";
		}

		public string Unit_Text()
		{
			if (_Language is (int)Lang.Rus) return "Единица";
			return "Measure";
		}

		/// <summary>
		/// Indices 0..7 line up with Unit_Engl position by position: Index 3 gives "фунт" or
		/// "pound", and Unit_Engl(3) gives "lb". Index 8 or more gives "".
		/// </summary>
		public string Unit_Value(int Index)
		{
			string[] Ru = {"грамм", "кг", "карат", "фунт", "унция", "тр. унция", "гран", "пеннивейт" };
			string[] En = {"gram", "kilogram", "carat", "pound", "ounce", "troy ounce", "grain", "pennyweight"};

			if (Index >= Ru.Length) return "";
			if (Index < 0) return "";

			if (_Language is (int)Lang.Rus) return Ru[Index];
			return En[Index];
		}
		
		/// <summary>
		/// Reads no language state: the same abbreviation is returned whatever Language holds.
		/// </summary>
		public string Unit_Engl(int Index)
		{
			string[] UEn = {"g", "kg", "ct", "lb", "oz", "ozt", "GN", "dwt"};

			if (Index >= UEn.Length) return "";
			if (Index < 0) return "";

			return UEn[Index];
		}

		public string Measure_Text()
		{
			if (_Language is (int)Lang.Rus) return "Режим измерения";
			return "Measurement mode";
		}

		/// <summary>
		/// Both arrays are identical, so the language setting does not change the result; five
		/// entries, for example Index 1 gives "pcs." and 2 gives "%".
		/// </summary>
		public string AltMeasure_Value(int Index)
		{
			string[] Ru = {"??", "pcs.", "%", "??", "??" };
			string[] En = {"??", "pcs.", "%", "??", "??"};

			if (Index >= Ru.Length) return "";
			if (Index < 0) return "";

			if (_Language is (int)Lang.Rus) return Ru[Index];
			return En[Index];
		}

		/// <summary>
		/// Seven mode names at indices 0..6, for example 1 gives "Счетный режим" or "Counting
		/// mode"; 7 gives "".
		/// </summary>
		public string Measure_Value(int Index)
		{
			string[] Ru = { "Взвешивание", "Счетный режим", "Процентное взвешивание", "Режим суммирования", "Свободная рецептура", "Режим компаратора", "Режим усреднения" };
			string[] En = {"Weighing", "Counting mode", "Percent weighing", "Sum mode", "Formulation mode", "Comparing mode", "Averaging mode"};

			if (Index >= Ru.Length) return "";
			if (Index < 0) return "";

			if (_Language is (int)Lang.Rus) return Ru[Index];
			return En[Index];
		}

		public string Massa_OFF()
		{
			if (_Language is (int)Lang.Rus) return "Выключены";
			return "off";
		}

		public string Massa_Conn_Tool()
		{
			if (_Language is (int)Lang.Rus) return $"Измерненный вес или состояние{Environment.NewLine + Environment.NewLine}Правая кнопка - копирование" +
												   Environment.NewLine + "Левая - запись в память";
			return $"Measured weight or status{Environment.NewLine + Environment.NewLine}Right mouse - copy to clipboard" +
				   Environment.NewLine + "Left mouse - save to memory";
		}

		public string Massa_MAX()
		{
			if (_Language is (int)Lang.Rus) return "ПЕРЕГР.";
			return "MAXIMUM";
		}

		public string Massa_MIN()
		{
			if (_Language is (int)Lang.Rus) return "Минимум";
			return "MINIMUM";
		}

		public string Disp_Temp_Tip()
		{
			if (_Language is (int)Lang.Rus) return "Внутренняя температура весов";
			return "The internal temperature of the balances";
		}
		
		public string Disp_Zero_Tip()
		{
			if (_Language is (int)Lang.Rus) return "Признак фиксации 0";
			return "Zero fixation indicator";
		}
		
		public string Disp_Stab_Tip()
		{
			if (_Language is (int)Lang.Rus) return "Признак фиксации массы";
			return "Weight fixation indicator";
		}
		
		public string Disp_NeedCalibre()
		{
			if (_Language is (int)Lang.Rus) return "Необходимость калибровки";
			return "Indication of need for calibration";
		}
		
		public string SaveMesasure_Text()
		{
			if (_Language is (int)Lang.Rus) return "Aрхив измерений";
			return "Measurement archive";
		}

		public string SaveMesasure_Print()
		{
			if (_Language is (int)Lang.Rus) return "Записать в память";
			return "Save to int.memory";
		}

		public string LoadMesasure_Text()
		{
			if (_Language is (int)Lang.Rus) return "Синхронизация - ";
			return "Synchronize - ";
		}

		/// <summary>
		/// Holds only integer constants and is abstract, so it is never instantiated. Several names
		/// share a value: Software, SoftRus, BalRus are 0, and SoftEngl, Balance, BalEngl are 1.
		/// </summary>
		public abstract class UnitLang
		{
			public const int
				Software = 0,
				SoftRus = 0, SoftEngl = 1,
				Balance = 1,
				BalRus = 0, BalEngl = 1;
		}

		/// <summary>
		/// Sixteen entries per language: positions 0..7 follow the unit order of Unit_Value and
		/// Unit_Engl, 12 is the piece count and 13 is percent. The Russian side gives full unit
		/// names while the English side gives abbreviations. For example (12, Lang.Rus) gives "шт."
		/// and (12, Lang.Lat) gives "pcs.". The Language argument is used instead of the _Language
		/// field.
		/// </summary>
		public string Unit_Value_Save(int Index, Lang Language)
		{
			string[] Ru = { "грамм", "кг", "карат", "фунт", "унция", "тр. унция", "гран", "пеннивейт",  "??", "??", "??", "??", "шт.", "%", "??", "??" };
			string[] En = { "g", "kg", "ct", "lb", "oz", "ozt", "GN", "dwt", "??", "??", "??", "??", "pcs.", "%", "??", "??" };

			if (Index >= Ru.Length) return "";
			if (Index < 0) return "";

			if (Language is Lang.Rus) return Ru[Index];
			return En[Index];
		}

		public int Language {
			get => _Language;
			// Clamps rather than throws: -5 becomes Max(0, -5) = 0, and 7 becomes Min(7, LangMax -
			// 1) = 1, so any integer ends up as a valid Lang value.
			set => _Language = Math.Min(Math.Max(0, value), LangMax - 1);
		}

		public string AppAlwaysRun()
		{
			if (_Language is (int)Lang.Rus) return "Приложение уже запущено" + Environment.NewLine + "Одновременный запуск двух приложениий недопустим";
			return "Application is already running" + Environment.NewLine + " To start two applications at the same time is not allowed";
		}

		public string Key_Tare_Tip()
		{
			// Multi-line tooltip describing the left-click action and three right-click actions.
			// The Russian text marks items with "--" and the English text with " - ".
			if (_Language is (int)Lang.Rus) return $"Левая - Сброс веса тары{Environment.NewLine}Правая кнопка :" +
												   Environment.NewLine + "--Выключение" + Environment.NewLine +
												   "--Перезагрузка весов" + Environment.NewLine + "--Перезапуск программы";
			return $"Left button: Tare{Environment.NewLine}Right button:" + Environment.NewLine +
				   " - Turn off" +
				   Environment.NewLine + " - Restart the balance" + Environment.NewLine + " - Restart the software";
		}
	}
}
