/*
 * Loads a semicolon-separated text asset from a Resources folder into an in-memory grid of
 * strings, where every accessor takes x as column and y as row. The constructor calls Open once,
 * so a reader is either loaded or its construction throws. SetValue changes only the in-memory
 * grid. GetVal parses one cell into a primitive type or string, and GetVals and GetValsToEndOfRow
 * call it per cell and wrap its errors with the cell position. Rows may differ in length, either
 * as split from the file or as padded by SetValue.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CSV_Reader
{
    private const char SEPARATOR = ';';
    private readonly string csvFileName;
    private List<List<string>> data;

    public CSV_Reader(string csvFileName)
    {
        if (string.IsNullOrEmpty(csvFileName)) throw new ArgumentException("csvFileName darf nicht null oder leer sein.");
        // Resources.Load takes a path without extension, so "data.csv" would not be found; any dot
        // is rejected, including one in a folder name.
        if(csvFileName.Contains(".")) throw new ArgumentException("csvFileName darf keine Dateierweiterung enthalten. (also aus \"data.csv\" sollte \"data\" werden");
        this.csvFileName = csvFileName;
        Open();
    }

    public void SetValue(string val, int x, int y)
    {
        if(val == null) throw new ArgumentNullException("val", "val darf nicht null sein.");
        if (val.Contains(SEPARATOR)) throw new ArgumentException("val darf nicht SEPARATOR beinhalten.");
        if (x < 0 || y < 0) throw new ArgumentOutOfRangeException("x und y muessen groesser oder gleich 0 sein.");
        
        while (data.Count <= y) data.Add(new List<string>());
        while (data[y].Count <= x) data[y].Add("");
        data[y][x] = val;
    }

    private string ToCSV()
    {
        if (data == null) throw new InvalidOperationException("Daten sind nicht initialisiert.");

        List<string> outList = new List<string>();
        foreach (var row in data)
        {
            outList.Add(string.Join(SEPARATOR.ToString(), row));
        }
        return string.Join("\n", outList);
    }

    public void Save()
    {
        if (data == null) throw new InvalidOperationException("Daten sind nicht initialisiert.");
        throw new NotSupportedException("Speichern der CSV-Datei im Ressourcenverzeichnis wird nicht unterstuetzt.");
    }

    private void Open()
    {
        try{
            TextAsset csvFile = Resources.Load<TextAsset>(csvFileName);
            
            if (csvFile == null)
            {
                throw new Exception("Die CSV-Ressource " + csvFileName + " konnte nicht geladen werden. Sie muss im Ordner Assets/Resources liegen");
            }

            // TrimEnd drops trailing newlines and spaces, so "1;2\n3;4\n" gives two rows, not a
            // third empty one. Lines ending in "\r\n" keep '\r' at the end of their last cell,
            // which GetVal's Trim and CheckVal's whitespace test both ignore.
            string[] rows = csvFile.text.TrimEnd().Split('\n');
            data = new List<List<string>>();

            foreach (var row in rows)
            {
                data.Add(new List<string>(row.Split(SEPARATOR)));
            }
          }
        catch (Exception oe)
        {
            // Every failure, including the missing-asset case above, reaches the caller as a
            // generic Exception carrying the cause as its inner exception.
            throw new Exception("Fehler beim oeffnen der Datei.", oe);
        }
    }

    public T GetVal<T>(int x, int y, T defaultValue)
    {
        // Überprüfen, ob T ein primitiver Typ oder string ist
        if (!typeof(T).IsPrimitive && typeof(T) != typeof(string))
        {
            throw new ArgumentException("Nur primitive Datentypen und string werden unterstuetzt");
        }
        
        if(data == null) throw new InvalidOperationException("Daten sind nicht initialisiert.");
        // A column past this row's end throws here, while GetVals fills such columns with
        // default(T) instead.
        if (y >= data.Count || x >= data[y].Count) throw new IndexOutOfRangeException("Index ausserhalb des gueltigen Bereichs");
              
        try
        {
            string value = data[y][x];
            value = value.Trim();
            if(value == "") return defaultValue; //kann bei Zahlen zu falschen Ergebnissen fuehren
            
            if(typeof(T) == typeof(float) || typeof(T) == typeof(double) || typeof(T) == typeof(decimal))
            {
                // Decimal commas become points and are parsed culture-free, so "1,5" and "1.5" both
                // give 1.5 on any device.
                value = value.Replace(',', '.');
            }
            
            // Invariant culture keeps parsing the same on every device; OverflowException, e.g.
            // "300" as byte, is not caught below and propagates unwrapped.
            return (T)Convert.ChangeType(value, typeof(T), System.Globalization.CultureInfo.InvariantCulture);
        }
        catch (InvalidCastException ice)
        {
            throw new Exception($"Fehler bei der Konvertierung des Werts '{data[y][x]}' in den Typ {typeof(T)}.", ice);
        }
        catch (FormatException fe)
        {
            throw new Exception($"Falsches Format des Werts '{data[y][x]}' fuer den Typ {typeof(T)}.", fe);
        }
    }
    
    /// <summary>
    /// Returns false rather than throwing for positions past the grid's end, and also for cells
    /// that are empty or whitespace only, which GetVal would turn into defaultValue.
    /// </summary>
    public bool CheckVal(int x, int y)
    {
        if (data == null) throw new InvalidOperationException("Daten sind nicht initialisiert.");

        if (y >= data.Count || x >= data[y].Count)
            return false;

        string value = data[y][x];
        return !string.IsNullOrWhiteSpace(value);

    }
    
    public int GetDataLength()
    {
        if (data == null) throw new InvalidOperationException("Daten sind nicht initialisiert.");
        return data.Count; 
    }

    /// <summary>
    /// Columns fromX to toX are inclusive, so the list has toX - fromX + 1 entries; e.g. fromX 1
    /// and toX 3 on a three-cell row parse columns 1 and 2 and add default(T), not defaultValue,
    /// for column 3.
    /// </summary>
    public List<T> GetVals<T>(int fromX, int toX, int y, T defaultValue)
    {
        if (data == null) throw new InvalidOperationException("Daten sind nicht initialisiert.");
        if (y >= data.Count) throw new IndexOutOfRangeException("Zeilenindex ausserhalb des gueltigen Bereichs");
        if (fromX < 0 || toX < fromX) throw new ArgumentOutOfRangeException("fromX und toX muessen groesser oder gleich 0 sein und toX muss groesser oder gleich fromX sein.");

        List<T> values = new List<T>();
        for (int x = fromX; x <= toX; x++)
        {
            if (x < data[y].Count)
            {
                try
                {
                    values.Add(GetVal(x, y, defaultValue));
                }
                catch (Exception ex)
                {
                    throw new Exception($"Fehler beim Abrufen des Werts an der Position ({x}, {y}).", ex);
                }
            }
            else
            {
                values.Add(default);
            }
        }
        return values;
    }

    /// <summary>
    /// The loop stops at this row's own length, so a fromX at or past the end yields an empty list
    /// rather than an error.
    /// </summary>
    public List<T> GetValsToEndOfRow<T>(int fromX, int y, T defaultValue)
    {
        if (data == null) throw new InvalidOperationException("Daten sind nicht initialisiert.");
        if (y >= data.Count) throw new IndexOutOfRangeException("Zeilenindex ausserhalb des gueltigen Bereichs");
        if (fromX < 0) throw new ArgumentOutOfRangeException("fromX muss groesser oder gleich 0 sein.");
        
        List<T> values = new List<T>();
        if (y < data.Count)
        {
            for (int x = fromX; x < data[y].Count; x++)
            {
                try
                {
                    values.Add(GetVal(x, y, defaultValue));
                }
                catch (Exception ex)
                {
                    throw new Exception($"Fehler beim Abrufen des Werts an der Position ({x}, {y}).", ex);
                }
            }
        }
        else
        {
            throw new IndexOutOfRangeException("Zeile existiert nicht.");
        }
        return values;
    }
}
