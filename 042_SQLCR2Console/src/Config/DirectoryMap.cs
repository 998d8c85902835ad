using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;

internal static class DirectoryMap
{
    private static bool _bIsInit = false;
    private static List<DirectoryMap.Mapping> _mappings;

    /// <summary>
    /// The static constructor runs before any member is used, so _mappings is already filled when
    /// ResolveDirectory is first called.
    /// </summary>
    static DirectoryMap()
    {
        _bIsInit = false;
        EnsureInitialized();
    }

    /// <summary>
    /// Метод инициализации DirectoryMap
    /// </summary>
    internal static void EnsureInitialized()
    {
        // The file is read once. Later calls do nothing, because ReadLocationFile handles its own
        // errors and the flag is always set afterwards.
        if (!_bIsInit)
        {
            // инициализация списка пар
            _mappings = new List<DirectoryMap.Mapping>();
            // парсинг файла с перебиваемыми путями
            ReadLocationFile();
            // обозначим модуль инициализированным 
            _bIsInit = true;
        }
    }

    /// <summary>
    /// Служебная функция ищет в списке объектов пару 
    /// и возвращает значение, если ключ объекта найден
    /// </summary>
    /// <param name="key"> пришедший Key</param>
    /// <returns> value пары Key -value, либо пустая строка </returns>
    internal static string ResolveDirectory(string key)
    {
        // Stays empty when no key matches or when the lookup fails.
        string directory = String.Empty;
        try
        {
            for (int i = 0; i < _mappings.Count; i++)
            {
                // Keys are compared ordinally and ignoring case. The first match wins, so a
                // repeated key later in the file is never used.
                if (_mappings[i].GetName().Equals(key, StringComparison.OrdinalIgnoreCase))
                {
                    // value from list
                    directory = _mappings[i].GetDirectory();

                    Trace.TraceInformation(StringTable.LookupString(484527925) + key + StringTable.LookupString(484531174) + directory);

                    break;
                }
            }

        }
        catch (Exception e)
        {
            Trace.TraceWarning(StringTable.LookupString(484527925) + e.ToString());
        }

        return directory;
    }

    /// <summary>
    /// Метод читающий файл с перебиваемыми путями
    /// </summary>
    private static void ReadLocationFile()
    {
        try
        {
            string modulePath = System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName;
            // Everything from the last separator onward is cut off, which leaves the folder of the
            // running executable. If there is no separator, Remove throws and the catch below just
            // traces the error.
            string driverDir = modulePath.Remove(modulePath.LastIndexOf(StringTable.LookupString(484538820)));
            string path = driverDir + AppInfo.mr();

            // If the file is missing, the list stays empty and every lookup returns an empty
            // string.
            if (File.Exists(path))
            {
                StreamReader reader = new StreamReader(path, Encoding.Default);
                do
                {
                    // читаем и отбрасываем пробелы в начале, конце 
                    string line = reader.ReadLine().Trim();

                    // проверяем - не пустая ли строка и не является ли комменарием
                    if (!(String.IsNullOrEmpty(line) || line.StartsWith(StringTable.LookupString(484527965))))
                    {
                        // если она не пустая, не комментарий грамзим
                        SpliteLocationKey(line);
                    }

                } while (!reader.EndOfStream);

                reader.Close();
            }
        }

        catch (Exception e)
        {
            Trace.TraceWarning(StringTable.LookupString(484527957) + e.ToString());
        }
    }
    /// <summary>
    /// Парсинг строки типа "ключ=значение"
    /// </summary>
    private static void SpliteLocationKey(string line)
    {
        try
        {
            // Only the whole line is trimmed. Spaces around the separator stay in the key and
            // value, and a line with more than one separator is skipped.
            string[] items = line.Split(StringTable.LookupString(484528013).ToCharArray());

            // из структуры файла следует, что будет только два элемента (по одному предусматривается на 
            // разделитель
            if (items.Length == 2)
            {
                // когда определили структуру создали пару (key+value) 
                Mapping mapping = new DirectoryMap.Mapping(items[0], items[1]);

                // проверим валидность пары - не пустая ли
                if (mapping.IsValid())
                {
                    // запихиваем все в список
                     _mappings.Add(mapping);
                }

            }
        }
        catch (Exception e)
        {
            Trace.TraceWarning(StringTable.LookupString(484528005) + e.ToString());
        }
    }


    /// <summary>
    /// В классе определим структуру элемента известного как КЛЮЧ -ЗНАЧение (Key -Value) или пара. 
    /// KEY -ключ что меняем
    /// VALUE - новый путь, нормализованный: с наличием в конце слеша - разделителя.
    /// </summary>
    private sealed class Mapping
    {
        private readonly string _name;
        private readonly string _directory;
       
        public Mapping(string KEY, string VALUE)
        {
            _name = KEY;
            // The value always gets a trailing separator, so callers can append a file name
            // directly.
            _directory = VALUE.EndsWith(StringTable.LookupString(484538820))
                ? VALUE
                : VALUE + StringTable.LookupString(484538820);
        }

        public string GetDirectory()
        {
            return _directory;
        }
        public string GetName()
        {
            return _name;
        }
        public bool IsValid()
        {
            return (!(String.IsNullOrEmpty(GetDirectory()) || 
                      String.IsNullOrEmpty(GetName())));
        }
    }
}
