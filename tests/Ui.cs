using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Drives the programs' forms under an X display: private members through reflection, clicks
/// through the real cursor, and message boxes answered and recorded as they open.
/// </summary>
static class Ui
{
    const BindingFlags Any = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

    public static T Get<T>(object target, string name)
    {
        for (Type type = target.GetType(); type != null; type = type.BaseType)
        {
            FieldInfo field = type.GetField(name, Any);
            if (field != null)
                return (T)field.GetValue(target);
        }
        return (T)target.GetType().GetProperty(name, Any).GetValue(target, null);
    }

    public static void Set(object target, string name, object value)
    {
        target.GetType().GetField(name, Any).SetValue(target, value);
    }

    public static object Call(object target, string name, params object[] args)
    {
        return target.GetType().GetMethod(name, Any).Invoke(target, args);
    }

    /// <summary>Runs the action and returns "caption: text" of each message box it opened.</summary>
    public static List<string> Answer(Action action)
    {
        List<string> shown = new List<string>();
        Timer closer = new Timer();
        closer.Interval = 50;
        closer.Tick += delegate
        {
            foreach (Form form in EnumerateForms())
            {
                FieldInfo text = form.GetType().GetField("msgbox_text", Any);
                if (text == null || !form.Visible)
                    continue;
                shown.Add(form.Text + ": " + text.GetValue(form));
                form.DialogResult = DialogResult.OK;
            }
        };
        closer.Start();
        try { action(); }
        finally { closer.Dispose(); }
        return shown;
    }

    /// <summary>Runs the action and answers the first T form that it shows.</summary>
    public static void Dialog<T>(Action action, Action<T> answer) where T : Form
    {
        Timer answering = new Timer();
        answering.Interval = 50;
        answering.Tick += delegate
        {
            foreach (Form form in EnumerateForms())
                if (form is T && form.Visible)
                {
                    answering.Stop();
                    answer((T)form);
                    return;
                }
        };
        answering.Start();
        try { action(); }
        finally { answering.Dispose(); }
    }

    static List<Form> EnumerateForms()
    {
        List<Form> forms = new List<Form>();
        foreach (Form form in Application.OpenForms)
            forms.Add(form);
        return forms;
    }

    /// <summary>Puts the cursor on the form's client point and lets the form handle a click there.</summary>
    public static void ClickAt(Form form, int x, int y)
    {
        Cursor.Position = form.PointToScreen(new Point(x, y));
        Application.DoEvents();
        Call(form, "OnClick", EventArgs.Empty);
    }

    public static void Pump()
    {
        for (int i = 0; i < 5; i++)
            Application.DoEvents();
    }
}
