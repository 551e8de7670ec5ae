/*
 * Holds an organisation's profile: identifiers, multilingual texts and contact details. Name,
 * Title, SubTitle, Description and About each carry Ro, Ru and En variants of one text. Unlike
 * MyAppointmentModel, no getter here chooses among them, so callers pick the language themselves.
 */
using System;
using System.Collections.Generic;

namespace ZALREVIA.EAppointments.Model
{
    public class OrganisationModel
    {
        public string Id { get; set; }
        public string Idno { get; set; }
        public string Code { get; set; }
        public Name Name { get; set; }
        public Title Title { get; set; }
        public SubTitle SubTitle { get; set; }
        public Description Description { get; set; }
        public About About { get; set; }
        public string WebPage { get; set; }
        public string FaqId { get; set; }
        public string Type { get; set; }
        public bool IsActive { get; set; }
        /// <summary>
        /// The property is named Contact and typed ContactPhone, which holds a full address, a list
        /// of phone numbers, an email and a location URL rather than a single phone.
        /// </summary>
        public ContactPhone Contact { get; set; }
    }

    public class Name
    {
        public string Ro { get; set; }
        public string Ru { get; set; }
        public string En { get; set; }
    }

    public class Title
    {
        public string Ro { get; set; }
        public string Ru { get; set; }
        public string En { get; set; }
    }

    public class SubTitle
    {
        public string Ro { get; set; }
        public string Ru { get; set; }
        public string En { get; set; }
    }

    public class Description
    {
        public string Ro { get; set; }
        public string Ru { get; set; }
        public string En { get; set; }
    }

    public class About
    {
        public string Ro { get; set; }
        public string Ru { get; set; }
        public string En { get; set; }
    }

    public class ContactPhone
    {
        public string FullAddress { get; set; }
        public List<string> Phones { get; set; }
        public string Email { get; set; }
        public string LocationUrl { get; set; }
    }


}
