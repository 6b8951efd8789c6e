using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.ExpressApp;
using Rallelia.MELVARIA.Cotizador.Module;
using Rallelia.MELVARIA.Cotizador.Module.MELVARIA;

namespace Cotizador.Tests
{
    /// <summary>Starts the application as the example program does, and answers the modal dialogs of an action.</summary>
    static class Anfitrion
    {
        public static XafApplication Iniciar()
        {
            Datos.Conectar();
            var application = new XafApplication { UserType = typeof(Vendedor) };
            application.Modules.Add(new CotizadorModule());
            application.Setup();
            application.UpdateDatabase();
            application.Logon("Administrator", "");
            return application;
        }

        /// <summary>Shows the object of a fresh object space in a detail view of a new frame.</summary>
        public static Frame Mostrar<T>(XafApplication application, T obj, out T enVista)
        {
            IObjectSpace objectSpace = application.CreateObjectSpace();
            enVista = (T)(objectSpace.GetObject(obj) ?? obj);
            return application.ShowView(application.CreateDetailView(objectSpace, enVista));
        }

        /// <summary>Runs the action, closing each message box (its text is returned) and answering a file dialog
        /// with the path given, or cancelling it when the path is null.</summary>
        public static List<string> Responder(Action accion, string archivo = null)
        {
            var mensajes = new List<string>();
            bool ocupado = false;
            using (var timer = new Timer { Interval = 50 })
            {
                timer.Tick += (s, e) =>
                {
                    if (ocupado) return;
                    ocupado = true;
                    foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
                    {
                        if (form.GetType().Name == "MessageBoxForm")
                        {
                            mensajes.Add((string)Campo(form, "msgbox_text"));
                            form.Close();
                        }
                        else if (form.GetType().Name == "DialogForm")
                        {
                            object dialogo = Campo(form, "owner");
                            if (archivo != null) ((Control)Campo(dialogo, "fileNameComboBox")).Text = archivo;
                            ((Button)Campo(dialogo, archivo != null ? "openSaveButton" : "cancelButton")).PerformClick();
                        }
                    }
                    ocupado = false;
                };
                timer.Start();
                accion();
            }
            return mensajes;
        }

        static object Campo(object obj, string nombre)
        {
            for (Type t = obj.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo campo = t.GetField(nombre, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                if (campo != null) return campo.GetValue(obj);
            }
            throw new MissingFieldException(obj.GetType().Name, nombre);
        }
    }
}
