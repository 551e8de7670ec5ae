/*
 * Models an employer as a code and a name, and treats employers with equal codes as equal whatever
 * their names. It also wraps an employer with an observable checked flag for selection.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using System;
using System.Collections.Generic;

namespace ZALREVIA.MyData.Src.Models.SocialSecurity;

public class EmployerModel
{
    public EmployerModel(string code, string name)
    {
        this.Code = code;
        this.Name = name;
    }

    public string Code { get; set; } = default!;

    public string Name { get; set; } = default!;
}


public class EmployerModelComparer : IEqualityComparer<EmployerModel>
{
    public bool Equals(EmployerModel? e1, EmployerModel? e2)
    {
        // Codes are matched ordinally and case-sensitively; both arguments are dereferenced, so
        // neither may be null.
        return e1!.Code.Equals(e2!.Code);
    }

    public int GetHashCode(EmployerModel e)
    {
        return e.Code.GetHashCode();
    }
}


public partial class EmployerModelPreview : ObservableObject
{
    public EmployerModelPreview(EmployerModel employerModel, bool isChecked) 
    { 
        this.EmployerModel = employerModel;
        // Sets the backing field directly, so no change notification fires during construction.
        this.isChecked = isChecked;
    }

    public EmployerModelPreview(string code, string name, bool isChecked)
    {
        this.EmployerModel = new EmployerModel(code, name);
        this.isChecked = isChecked;
    }

    public EmployerModel EmployerModel { get; set; }

    [ObservableProperty]
    private bool isChecked;
}
