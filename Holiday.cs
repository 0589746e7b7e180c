/*
 * Japan's public holidays, computed from the holiday law and its amendments (no data file): fixed
 * days, the happy-Monday days (from 2000 and 2003), the equinox days by the usual formula, the
 * one-off days of the imperial family and the 2020/2021 Olympic moves, substitute holidays
 * (from 1973-04-12; from 2007 the first working day after a Sunday holiday) and citizens'
 * holidays (a weekday between two holidays, from 1985-12-27).
 */
using System;

namespace mom10
{
    public static class Holiday
    {
        /// <summary>
        /// name is "" on a day that is no holiday; week is the day of the week either way.
        /// </summary>
        public class HolidayInfo
        {
            public string name = "";
            public DayOfWeek week;
        }

        public static HolidayInfo GetHoliday(DateTime d)
        {
            d = d.Date;
            string n = NationalName(d);
            if (n == "" && d >= new DateTime(1973, 4, 12))
            {
                // 振替休日: a holiday on Sunday moves to the next day; from 2007 over a run of holidays.
                for (DateTime p = d.AddDays(-1); NationalName(p) != ""; p = p.AddDays(-1))
                {
                    if (p.DayOfWeek == DayOfWeek.Sunday) { n = "振替休日"; break; }
                    if (d.Year < 2007) break;
                }
            }
            if (n == "" && d.DayOfWeek != DayOfWeek.Sunday && d >= new DateTime(1985, 12, 27)
                && NationalName(d.AddDays(-1)) != "" && NationalName(d.AddDays(1)) != "")
            {
                n = "国民の休日";
            }
            return new HolidayInfo { name = n, week = d.DayOfWeek };
        }

        // The holidays the law names (no substitute or citizens' holidays).
        private static string NationalName(DateTime d)
        {
            int y = d.Year, day = d.Day;
            if (d < new DateTime(1948, 7, 20)) return "";
            switch (d.ToString("yyyyMMdd"))
            {
                case "19590410": return "皇太子明仁親王の結婚の儀";
                case "19890224": return "昭和天皇の大喪の礼";
                case "19901112": return "即位礼正殿の儀";
                case "19930609": return "皇太子徳仁親王の結婚の儀";
                case "20190501": return "天皇の即位の日";
                case "20191022": return "即位礼正殿の儀";
                case "20200723": case "20210722": return "海の日";
                case "20200724": case "20210723": return "スポーツの日";
                case "20200810": case "20210808": return "山の日";
            }
            switch (d.Month)
            {
                case 1:
                    if (day == 1) return "元日";
                    if (y < 2000 ? day == 15 : IsNthMonday(d, 2)) return "成人の日";
                    break;
                case 2:
                    if (day == 11 && y >= 1967) return "建国記念の日";
                    if (day == 23 && y >= 2020) return "天皇誕生日";
                    break;
                case 3:
                    if (day == Equinox(y, true)) return "春分の日";
                    break;
                case 4:
                    if (day == 29) return y < 1989 ? "天皇誕生日" : y < 2007 ? "みどりの日" : "昭和の日";
                    break;
                case 5:
                    if (day == 3) return "憲法記念日";
                    if (day == 4 && y >= 2007) return "みどりの日";
                    if (day == 5) return "こどもの日";
                    break;
                case 7:
                    if (y >= 1996 && y < 2003 && day == 20) return "海の日";
                    if (y >= 2003 && y != 2020 && y != 2021 && IsNthMonday(d, 3)) return "海の日";
                    break;
                case 8:
                    if (y >= 2016 && y != 2020 && y != 2021 && day == 11) return "山の日";
                    break;
                case 9:
                    if (y >= 1966 && (y < 2003 ? day == 15 : IsNthMonday(d, 3))) return "敬老の日";
                    if (day == Equinox(y, false)) return "秋分の日";
                    break;
                case 10:
                    if (y >= 1966 && y < 2000 && day == 10) return "体育の日";
                    if (y >= 2000 && y < 2020 && IsNthMonday(d, 2)) return "体育の日";
                    if (y >= 2022 && IsNthMonday(d, 2)) return "スポーツの日";
                    break;
                case 11:
                    if (day == 3) return "文化の日";
                    if (day == 23) return "勤労感謝の日";
                    break;
                case 12:
                    if (day == 23 && y >= 1989 && y < 2019) return "天皇誕生日";
                    break;
            }
            return "";
        }

        private static bool IsNthMonday(DateTime d, int n)
        {
            return d.DayOfWeek == DayOfWeek.Monday && (d.Day - 1) / 7 == n - 1;
        }

        // Day of March (spring) or September (autumn) of the equinox, valid 1900-2150.
        // Integer division truncates toward zero, as the formula expects before 1983.
        private static int Equinox(int y, bool spring)
        {
            double b = y < 1980 ? (spring ? 20.8357 : 23.2588) : y < 2100 ? (spring ? 20.8431 : 23.2488) : (spring ? 21.8510 : 24.2488);
            return (int)(b + 0.242194 * (y - 1980) - (y < 1980 ? (y - 1983) / 4 : (y - 1980) / 4));
        }
    }
}
