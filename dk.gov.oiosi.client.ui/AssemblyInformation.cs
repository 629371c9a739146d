namespace dk.gov.oiosi.client.ui
{
    using System;
    using System.Reflection;
    using System.IO;

    /// <summary>
    /// Extracts information from the passed in assembly.
    /// </summary>
    /// <remarks>
    /// Extracts information about: 
    /// Assembly Title, Description, Company, Product name, Version and Filversion.
    /// If one of the properties is missing the property is empty.
    /// </remarks>
    public class AssemblyInformation
    {
        // fields
        private readonly string title;
        private readonly string description;
        private readonly string company;
        private readonly string product;
        private readonly string version;
        private readonly string fileVersion;

        // methods

        /// <summary>
        /// Extracts information from the passed in assembly.
        /// </summary>
        /// <param name="assembly">
        /// The active assembly.
        /// </param>
        public AssemblyInformation(Assembly assembly)
        {
            // Each field is resolved once here and never recomputed, so the property getters
            // return values captured when the object was built. Title, description, company and
            // product can each be an empty string when the attribute is missing, but
            // AssemblyVersion has no such fallback.
            title = this.AssemblyTitle(assembly);
            description = this.AssemblyDescription(assembly);
            company = this.AssemblyCompany(assembly);
            product = this.AssemblyProduct(assembly);
            version = this.AssemblyVersion(assembly);
            fileVersion = this.AssemblyFileVersion(assembly);
        }

        /// <summary>
        /// Creates an info holder for the assembly with the passed in values.
        /// </summary>
        /// <param name="title">
        /// The assembly title.
        /// </param>
        /// <param name="description">
        /// A description for the assembly.
        /// </param>
        /// <param name="company">
        /// The company that issued the assembly.
        /// </param>
        /// <param name="product">
        /// The name of the product.
        /// </param>
        /// <param name="version">
        /// The version of the assembly.
        /// </param>
        /// <remarks>
        /// The version and file version are assumed to be the same.
        /// </remarks>
        public AssemblyInformation(string title, string description, string company, string product, string version)
        {
            this.title = title;
            this.description = description;
            this.company = company;
            this.product = product;
            this.version = version;
            // There is no separate file version parameter, so FileVersion always mirrors Version
            // for objects built through this constructor, unlike the reflection constructor which
            // reads AssemblyFileVersionAttribute on its own.
            fileVersion = this.version;
        }

        /// <summary>
        /// Gets the title of the assembly.
        /// </summary>
        /// <value>
        /// A string that represents the title of the assembly.
        /// </value>
        public string Title
        {
            get
            {
                return title;
            }
        }

        /// <summary>
        /// Gets the description of the assembly.
        /// </summary>
        /// <value>
        /// A string that represents the description of the assembly.
        /// </value>
        public string Description
        {
            get
            {
                return description;
            }
        }

        /// <summary>
        /// Gets the company that issued the assembly.
        /// </summary>
        /// <value>
        /// A string that represents the company that issued the assembly.
        /// </value>
        public string Company
        {
            get
            {
                return company;
            }
        }

        /// <summary>
        /// Gets the name of the product the assembly is part of.
        /// </summary>
        /// <value>
        /// A string that represents the name of the product the assembly is part of.
        /// </value>
        public string Product
        {
            get
            {
                return product;
            }
        }

        /// <summary>
        /// Gets the version of the assembly.
        /// </summary>
        /// <value>
        /// A string that represents the version of the assembly.
        /// </value>
        public string Version
        {
            get
            {
                return version;
            }
        }

        /// <summary>
        /// Gets the file version of the assembly.
        /// </summary>
        /// <value>
        /// A string that represents the file version of the assembly.
        /// </value>
        public string FileVersion
        {
            get
            {
                return fileVersion;
            }
        }

        /// <summary>
        /// Extracts and returns the assembly title.
        /// </summary>
        /// <param name="assembly">
        /// The assembly.
        /// </param>
        /// <returns>
        /// A string containing the assembly title.
        /// </returns>
        public string AssemblyTitle(Assembly assembly)
        {
            string result;

            // Passing false skips inherited attributes, and only the first match is used if
            // several are present.
            object[] customAttribute = assembly.GetCustomAttributes(typeof(AssemblyTitleAttribute), false);
            if (customAttribute.Length > 0)
            {
                AssemblyTitleAttribute titleAttribute = (AssemblyTitleAttribute)customAttribute[0];

                // A title attribute that exists but is null or empty gives an empty string, not
                // the file name fallback; the fallback applies only when the attribute is absent
                // altogether.
                if (!string.IsNullOrEmpty(titleAttribute.Title))
                {
                    result = titleAttribute.Title;
                }
                else
                {
                    result = string.Empty;
                }
            }
            else
            {
                result = Path.GetFileNameWithoutExtension(assembly.CodeBase);
            }

            return result;
        }

        /// <summary>
        /// Extracts and returns the assembly version.
        /// </summary>
        /// <param name="assembly">
        /// The assembly.
        /// </param>
        /// <returns>
        /// A string containing the assembly version.
        /// </returns>
        public string AssemblyVersion(Assembly assembly)
        {
            return assembly.GetName().Version.ToString();
        }

        /// <summary>
        /// Extracts and returns the file version of the assembly.
        /// </summary>
        /// <param name="assembly">
        /// The assembly.
        /// </param>
        /// <returns>
        /// A string containing the file version of the assembly.
        /// </returns>
        public string AssemblyFileVersion(Assembly assembly)
        {
            string result;

            // Unlike Version, this is the free-form text of the attribute and is returned exactly
            // as written, so it may not parse as a version.
            object[] customAttribute = assembly.GetCustomAttributes(typeof(System.Reflection.AssemblyFileVersionAttribute), false);
            if (customAttribute.Length == 0)
            {
                result = string.Empty;
            }
            else
            {
                result = ((System.Reflection.AssemblyFileVersionAttribute)customAttribute[0]).Version;
            }

            return result;
        }

        /// <summary>
        /// Extracts and returns the assembly description.
        /// </summary>
        /// <param name="assembly">
        /// The assembly.
        /// </param>
        /// <returns>
        /// A string containing the assembly description.
        /// </returns>
        public string AssemblyDescription(Assembly assembly)
        {
            string result;

            object[] customAttribute = assembly.GetCustomAttributes(typeof(AssemblyDescriptionAttribute), false);
            if (customAttribute.Length == 0)
            {
                result = string.Empty;
            }
            else
            {
                // An attribute that is present returns its Description property as-is, without the
                // null or empty check used for the title.
                result = ((AssemblyDescriptionAttribute)customAttribute[0]).Description;
            }

            return result;
        }

        /// <summary>
        /// Extracts and returns the product name of the assembly.
        /// </summary>
        /// <param name="assembly">
        /// The assembly.
        /// </param>
        /// <returns>
        /// A string containing the assembly product.
        /// </returns>
        public string AssemblyProduct(Assembly assembly)
        {
            string result;

            object[] customAttribute = assembly.GetCustomAttributes(typeof(AssemblyProductAttribute), false);
            if (customAttribute.Length == 0)
            {
                result = string.Empty;
            }
            else
            {
                result = ((AssemblyProductAttribute)customAttribute[0]).Product;
            }

            return result;
        }

        /// <summary>
        /// Extracts and returns the copyright of the assembly.
        /// </summary>
        /// <param name="assembly">
        /// The assembly.
        /// </param>
        /// <returns>
        /// A string containing the assembly copyright.
        /// </returns>
        public string AssemblyCopyright(Assembly assembly)
        {
            string result;

            object[] customAttribute = assembly.GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false);
            if (customAttribute.Length == 0)
            {
                result = string.Empty;
            }
            else
            {
                result = ((AssemblyCopyrightAttribute)customAttribute[0]).Copyright;
            }

            return result;
        }

        /// <summary>
        /// Extracts and returns the company that issued the assembly.
        /// </summary>
        /// <param name="assembly">
        /// The assembly.
        /// </param>
        /// <returns>
        /// A string containing the company that issued the assembly.
        /// </returns>
        public string AssemblyCompany(Assembly assembly)
        {
            string result;

            object[] customAttribute = assembly.GetCustomAttributes(typeof(AssemblyCompanyAttribute), false);
            if (customAttribute.Length == 0)
            {
                result = string.Empty;
            }
            else
            {
                result = ((AssemblyCompanyAttribute)customAttribute[0]).Company;
            }

            return result;
        }
    }
}
