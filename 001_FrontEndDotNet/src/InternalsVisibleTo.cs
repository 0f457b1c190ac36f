[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("DalnoVan.Tests")]
