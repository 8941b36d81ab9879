using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using VFD_Setup;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Base of the tests: a shown Form1 as the program builds it, its private members by reflection,
// and a folder for the files the tests drop on it.
public abstract class FormTest : IDisposable
{
    protected readonly Form1 form = new Form1();
    protected readonly string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
    const BindingFlags Members = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

    protected FormTest()
    {
        form.Show();
    }

    public void Dispose()
    {
        form.Dispose();
        Directory.Delete(dir, true);
    }

    protected T Get<T>(string name)
    {
        return (T)typeof(Form1).GetField(name, Members).GetValue(form);
    }

    protected void Set(string name, object value)
    {
        typeof(Form1).GetField(name, Members).SetValue(form, value);
    }

    protected object Call(string name, params object[] args)
    {
        return typeof(Form1).GetMethod(name, Members).Invoke(form, args);
    }

    // The 60 value boxes, A0..A19 then B0..B39.
    protected TextBox[] Boxes()
    {
        return Get<TextBox[]>("textBoxesGroupA").Concat(Get<TextBox[]>("textBoxesGroupB")).ToArray();
    }

    protected string[] BoxTexts()
    {
        return Boxes().Select(box => box.Text).ToArray();
    }

    // Runs the action, closes every MessageBox it shows and gives their texts.
    protected List<string> Messages(Action action)
    {
        List<string> texts = new List<string>();
        Timer timer = new Timer { Interval = 20 };
        timer.Tick += delegate
        {
            foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToArray())
            {
                texts.Add((string)box.GetType().GetField("msgbox_text", Members).GetValue(box));
                box.Close();
            }
        };
        timer.Start();
        try
        {
            action();
        }
        finally
        {
            timer.Dispose();
        }
        return texts;
    }

    // Writes the file and drops it on the window; gives the messages the drop shows.
    protected List<string> Drop(string name, string contents)
    {
        string path = Path.Combine(dir, name);
        File.WriteAllText(path, contents);
        DragEventArgs drop = new DragEventArgs(new DataObject(DataFormats.FileDrop, new string[] { path }), 0, 0, 0, DragDropEffects.All, DragDropEffects.All);
        return Messages(() => typeof(Control).GetMethod("OnDragDrop", Members).Invoke(form, new object[] { drop }));
    }

    protected static string Numbered(string prefix)
    {
        return string.Join(",", Enumerable.Range(0, 60).Select(i => prefix + i));
    }
}
