/*
 * Sends a one-time notification email when a quote's client has no Codigo, using a fixed SMTP
 * server, port 587 and a fixed account, then tells the user in a message box. The static
 * isExecuted flag is shared by every caller in the process, so after one successful send all later
 * calls return without doing anything.
 */
using Rallelia.MELVARIA.Cotizador.Module.MELVARIA;
using DevExpress.Xpo;
using System.Net.Mail;
using System.Net;
using System.Windows.Forms;

namespace Rallelia.MELVARIA.Cotizador.Module.Logic
{
	public static class Notificaciones
	{
		/// <summary>
		/// Set only after Send returns and never cleared in this class, so a failed send allows
		/// another attempt.
		/// </summary>
		public static bool isExecuted;
		public static void SendMail(Cotizacion cotizacion)
		{
			if (!isExecuted)
			{
				if (cotizacion != null)
				{
					if (cotizacion.ClienteFK != null) // con estos ifs ya es suficiente para andar
					{
						if (cotizacion.ClienteFK.Codigo == null)
						{
							var client = new SmtpClient("smtp-mail.outlook.com", 587);
							client.UseDefaultCredentials = false;
							client.Credentials = new NetworkCredential("notificaciones@correo.example", "<SMTP_PASSWORD>");
							client.DeliveryMethod = SmtpDeliveryMethod.Network;
							client.EnableSsl = true;

							MailMessage mailMessage = new MailMessage();
							mailMessage.From = new MailAddress("notificaciones@correo.example");
							mailMessage.To.Add(new MailAddress("notificaciones@correo.example"));
							mailMessage.Subject = "Cotizador - AVISO";
							mailMessage.IsBodyHtml = true;
							mailMessage.Body = "<p>El usuario <b>" + cotizacion.CotizadoPor.UserName + "</b> está intentando cotizarle al cliente <b>" + cotizacion.ClienteFK.RazonSocial + "</b>.</p>";

							client.Send(mailMessage);
							MessageBox.Show("El cliente al que intenta cotizar no tiene código asociado. Se ha enviado un mail al administrador para poder cotizar.");
							isExecuted = true;
						}
					}
				}

			}
		}
	}
}
