/*
 * Plain data holder with four settable text properties for an email's sender, recipient, subject
 * and body.
 */
using System;
using System.Net.Mail;
using Rallelia.MELVARIA.Cotizador.Module.BusinessObjects;
using System.Security.Cryptography;
using DevExpress.Xpo;
using Rallelia.MELVARIA.Cotizador.Module.MELVARIA;

namespace Rallelia.MELVARIA.Cotizador.Module.Logic
{
	public class Mail
	{

		public String From { get; set; }
		public String To { get; set; }
		public String Subject { get; set; }
		public String Body { get; set; }

	
}
}
